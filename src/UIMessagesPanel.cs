using UnityEngine;
using UnityEngine.UI;

// The game screen's labels for messages, help, instructions and ads, written through UIController.
public class UIMessagesPanel : MonoBehaviour
{
	public Text messageText;
	public Text helpText;
	public Text instructionsText;
	public Text adText;

	// A new game starts with every label empty and hidden.
	public void Init()
	{
		Text[] texts = { messageText, helpText, instructionsText, adText };
		for (int i = 0; i < texts.Length; i++)
		{
			texts[i].text = string.Empty;
			texts[i].gameObject.SetActive(false);
		}
	}
}
