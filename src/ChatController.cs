// The in-game chat service's client. No chat service is part of this build, so chat is never
// available and there is no room to join or leave.
public class ChatController
{
	static ChatController sharedController;

	public static ChatController SharedController()
	{
		if (sharedController == null)
		{
			sharedController = new ChatController();
		}
		return sharedController;
	}

	public bool IsChatAvailable()
	{
		return false;
	}

	public void JoinChatRoom(string roomName)
	{
	}

	public void LeaveChatRoom()
	{
	}
}
