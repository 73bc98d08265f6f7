using UnityEngine;

// The chat window of an online match. With no chat service (ChatController) no message arrives,
// so there is nothing to register for.
public class ChatUIPanel : MonoBehaviour
{
	public void Show(bool show)
	{
		gameObject.SetActive(show);
	}

	public void RegisterForMessages()
	{
	}

	public void UnRegisterForMessages()
	{
	}
}
