/*
 * A spinning collectible magic item. On start it registers a minimap marker and, 0.3 s later,
 * removes itself, its marker and its guarding enemies if Controller already records its type as
 * unlocked. PickUp disables the collider, shows a notification, awards 2000 currency and spins the
 * item down over 4 s. When a cut-scene camera exists, PickUp aims that camera at the item and
 * waits 2 s before DestroySelf; DestroySelf unlocks the type, hides the camera and removes the
 * item and its marker.
 */
using UnityEngine;

public class OtherMagicItem : MonoBehaviour
{
    public Enemy[] guardingEnemies;
    public OtherMagicItemType type;
    public GameObject particleEffect;

    private Transform myTransform;
    private Camera cutSceneCamera;
    private float speed = 20f;

    void Start()
    {
        myTransform = transform;
        if (GetComponent<MiniMapItemPlacer>())
        {
            GetComponent<MiniMapItemPlacer>().CreateMiniMapItem();
        }

        // The already-unlocked check is delayed by 0.3 s instead of running in Start; the name
        // string must match CheckForAlreadyQuestCompletion.
        Invoke("CheckForAlreadyQuestCompletion", 0.3f);
    }

    void CheckForAlreadyQuestCompletion()
    {
        if (Controller.IsOtherMagicItemUnlocked(type))
        {
            for (int i = 0; i < guardingEnemies.Length; i++)
            {
                guardingEnemies[i].HideMiniMapItem();
                Destroy(guardingEnemies[i].gameObject);
            }
            if (GetComponent<MiniMapItemPlacer>())
            {
                GetComponent<MiniMapItemPlacer>().DestroyMiniMapItem();
            }
            Destroy(gameObject);
        }
    }

    void Update()
    {
        // Spins about the local up axis at speed degrees per second, a value that PickUp tweens
        // down.
        myTransform.Rotate(Vector3.up * Time.deltaTime * speed);
    }

    void DestroySelf()
    {
        if (cutSceneCamera)
        {
            cutSceneCamera.gameObject.SetActive(false);
        }

        // The unlock is recorded before the all-collected check, so this item counts toward that
        // check.
        Controller.UnlockOtherMagicItem(type);

        if (Controller.AreAllMagicItemsCollected())
        {
            GameController.SharedController().ShowAchNotification("所有物品都已收集，现在你可以制作你的魔法了", 20);
            GameController.SharedController().StartCoroutine("ShowGiantBossesMessage");
        }


        if (GetComponent<MiniMapItemPlacer>())
        {
            GetComponent<MiniMapItemPlacer>().DestroyMiniMapItem();
        }
        Destroy(gameObject);
    }

    public void PickUp()
    {
        // Disabling the collider first keeps the item from being picked up again during the 2 s
        // cut-scene delay.
        GetComponent<Collider>().enabled = false;

        string pickupText = string.Empty;
        switch (type)
        {
            case OtherMagicItemType.kCauldronBlue:
                pickupText = "大锅";
                break;
            case OtherMagicItemType.kClawRed:
                pickupText = "爪";
                break;
            case OtherMagicItemType.kFeatherGreen:
                pickupText = "羽毛";
                break;
            case OtherMagicItemType.kSeedsPurple:
                pickupText = "种子";
                break;
            default:
                break;
        }
        GameController.SharedController().ShowAchNotification(pickupText + " 收集!", 20);


        GameController.SharedController().soundManager.PlayOtherMagicItemSound();
        Controller.UpdateCurrency(2000);
        GameController.SharedController().UpdateData(2000, Constants.EnemyType.kEnemyNone, Constants.ExtraType.kExtraNone);

        // The tween writes speed from 20 times its current value down to 0 over 4 s: from the
        // default 20 it starts at 400 degrees per second.
        DG.Tweening.DOTween.To(x => speed = x, speed * 20f, 0f, 4f);

        cutSceneCamera = GameController.SharedController().cutSceneCamera;
        if (cutSceneCamera)
        {
            cutSceneCamera.gameObject.SetActive(true);
            cutSceneCamera.transform.position = transform.TransformPoint(transform.forward + new Vector3(0f, 1f, 0f));
            cutSceneCamera.transform.LookAt(transform);
            Invoke("DestroySelf", 2f);
        }
        else
        {
            DestroySelf();
        }
    }
}
