/*
 * In Awake, always keeps the adult model: it destroys the child model's object and copies the
 * adult ModelDetails' model object, hand, face, food pickup and drop transforms, hit target,
 * renderers and tattoo index onto the KTPlayer on this object. Awake runs before any Start, so
 * these references are set before other components read them.
 */
using UnityEngine;

public class PlayerModelSwitcher : MonoBehaviour
{
  public ModelDetails childModel;
  public ModelDetails adultModel;

  void Awake ()
  {
    ModelDetails modelDetails = this.adultModel;

    Destroy(this.childModel.gameObject);

    var player = GetComponent<KTPlayer>();

    player.model                           = modelDetails.gameObject;
    player.throwHandTransform              = modelDetails.throwHandTransform;
    player.faceTransform                   = modelDetails.faceTransform;
    player.foodPickupLocation              = modelDetails.pickupLocation;
    player.foodDropLocation                = modelDetails.dropLocation;
    player.effectHitTarget                 = modelDetails.effectHitTarget.gameObject;
    // A new array holding the same renderers, so reassigning entries in player.myRenderer does not
    // alter the ModelDetails array.
    player.myRenderer                      = new Renderer[modelDetails.modelRenderer.Length];

    for (int index = 0; index < modelDetails.modelRenderer.Length; index++)
    {
      player.myRenderer[index] = modelDetails.modelRenderer[index];
    }

    player.tatooMatIndex                   = modelDetails.tatooMatIndex;
  }
}
