using UnityEngine;

// A surprise the player collects by walking into it (tag SurpriseObject): one charge of a magic
// spell, whose button then shows on the game screen.
public class SurpriseObject : MonoBehaviour
{
	// The spell the surprise holds.
	public Constants.MagicType magicType;

	public void Collect()
	{
		// Disabled first so the surprise is collected once.
		GetComponent<Collider>().enabled = false;

		MagicSpellButton.Unlock(magicType);
		GameController.SharedController().uiController.UpdateGameUI();
		GameController.SharedController().ShowAchNotification("惊喜! 魔法 " + magicType + " 收集!", 20);

		Destroy(gameObject);
	}
}
