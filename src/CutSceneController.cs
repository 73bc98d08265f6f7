/*
 * Plays the story cut scene selected by Controller.cutSceneStoryNumber. Start picks the matching
 * character group, copies its characters and messages, swaps the background audio and schedules
 * the timed text. Characters then run one after another: each completion event raises a counter
 * and starts the next character, so control moves down the array through callbacks rather than a
 * loop. After the last character finishes, a share popup appears, and both of its callbacks lead
 * to a fade and then the gameplay scene. If no group matches, or the group has no characters,
 * Start loads the gameplay scene at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class CutSceneGroup
{
	public int storyNumber;
	public CinemaDirector.Cutscene cutScene;
}

[Serializable]
public class CutSceneMessage
{
	public string message;
	public float showDelay;
}

public class CutSceneController : MonoBehaviour
{
	public FadeInFadeOut fadeUI;

	public Text messageText;
	public Text messageMiddleText;

	public Image badgeImage;

	public Popup popup;

	/// <summary>
	/// Start uses only the first entry whose storyNumber equals the current story number.
	/// </summary>
	public CutSceneCharacterGroup[] characterGroups;
	public AudioSource backgroundSource;

	CutSceneCharacter[] characters;
	CutSceneMessage[] messages;

	/// <summary>
	/// maxCharacters is set once in Start, and completedCharacters counts OnActionComplete calls.
	/// lastMsgIndex starts at 0, so Start shows message 0, and each onUpdateMessage hook raises the
	/// index before reading it.
	/// </summary>
	int maxCharacters;
	int completedCharacters;
	int lastMsgIndex;

	private void Start()
	{
		Resources.UnloadUnusedAssets();
		int currentStoryNumber = Controller.cutSceneStoryNumber;
		for (int i = 0; i < characterGroups.Length; i++)
		{
			if(characterGroups[i].storyNumber == currentStoryNumber)
			{
				characters = new CutSceneCharacter[characterGroups[i].characters.Length];
				messages = new CutSceneMessage[characterGroups[i].messages.Length];
				// Without a clip in the group, whatever the source was already playing keeps
				// playing.
				if(characterGroups[i].soundClip != null)
				{
					backgroundSource.Stop();
					backgroundSource.clip = characterGroups[i].soundClip;
					backgroundSource.Play();
				}
				if (characterGroups[i].messages.Length > 0)
				{
					StartCoroutine(ShowMessage(characterGroups[i].messages[lastMsgIndex].message, characterGroups[i].messages[lastMsgIndex].showDelay));     
				}
				// A middle message with a zero or negative delay is not shown at all.
				if (characterGroups[i].middleMessage.showDelay > 0)
				{
					StartCoroutine(ShowMiddleMessage(characterGroups[i].middleMessage.message, characterGroups[i].middleMessage.showDelay, characterGroups[i].middleMessageClip));
				}
				for (int j = 0; j < characterGroups[i].characters.Length; j++)
				{
					characters[j] = characterGroups[i].characters[j];
					characters[j].gameObject.SetActive(true);
					// Every character is activated and set up here, but only the first is started
					// below.
					characters[j].InitialSetup();
				}
				for (int j = 0; j < messages.Length; j++)
				{
					messages[j] = characterGroups[i].messages[j];
				}
				break;
			}
		}
		if (characters != null)
		{
			maxCharacters = characters.Length;
			if (characters.Length > 0)
			{
				// The first character gets only the completion handler. Later characters also get
				// OnStartInteraction.
				characters[0].onActionComplete += OnActionComplete;
				characters[0].Init(0);
			}
			else
			{
				ChangeScene();
			}
		}
		else
		{
			ChangeScene();
		}
		
	}

	IEnumerator ShowMessage(string message, float delay)
	{
		yield return new WaitForSeconds(delay);
		// The placeholder CharacterName is replaced with Controller.mainCharacter before the text
		// is shown.
		if(message.Contains("CharacterName"))
		{
			message = message.Replace("CharacterName", Controller.mainCharacter);
		}
		messageText.text = message;
	}

	/// <summary>
	/// Besides setting the middle text, this switches the background audio to the given clip when
	/// the delay ends.
	/// </summary>
	IEnumerator ShowMiddleMessage(string message, float delay, AudioClip clip)
	{
		yield return new WaitForSeconds(delay);
		if (message.Contains("CharacterName"))
		{
			message = message.Replace("CharacterName", Controller.mainCharacter);
		}
		messageMiddleText.text = message;
		backgroundSource.Stop();
		backgroundSource.clip = clip;
		backgroundSource.Play();
	}

	void OnStartInteraction(CutSceneCharacter character)
	{
		// It unsubscribes first, so a character triggers this only once. After that, every
		// character interacts.
		character.onStartInteraction -= OnStartInteraction;
		for (int i = 0; i < characters.Length; i++)
		{
			characters[i].Interact();
		}
	}

	void OnActionComplete(int index, CutSceneCharacter character)
	{
		character.onActionComplete -= OnActionComplete;
		// With 3 characters, character 0 completes (1 of 3) and starts 1, character 1 completes
		// (2) and starts 2, and character 2 completes (3 equals max), which opens the share popup.
		completedCharacters++;
		// When completedCharacters reaches maxCharacters, the chapter ends with the share popup.
		if (completedCharacters != maxCharacters)
		{
			var next = characters[index + 1];
			next.onActionComplete += OnActionComplete;
			next.onStartInteraction += OnStartInteraction;
			next.Init(index + 1);

			// The && operators bind tighter than ||, so each line is one whole condition. Only
			// these kinds of characters get the message-advance hook.
			if(next.sceneType == CutSceneType.kTakeAway && next.animType == AnimType.kFairyAdvice ||
			   next.sceneType == CutSceneType.kFinal && next.animType == AnimType.kJump && next.walkTime >0 ||
			   next.sceneType == CutSceneType.kFinal && next.animType == AnimType.kIdle && next.walkTime > 0)
			{
				next.onUpdateMessage = (CutSceneCharacter c) =>
				{
					lastMsgIndex ++;
					string message = messages[lastMsgIndex].message;
					float delay = messages[lastMsgIndex].showDelay;     
					StartCoroutine(ShowMessage(message, delay));        
				};
			}
		}
		else ShowSharePopup();
	}

	void ShowSharePopup()
	{
		popup.Init("你想和你的朋友分享你的成功吗？",
		()=>
			 {
				 if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
				 {
					 // The badge texture is sent as JPG bytes, at a quarter of its size: a 512×512
					 // badge is passed as 128×128.
					 byte[] captured_screenShot_bytes = badgeImage.sprite.texture.EncodeToJPG();

					 ShareController.SharedController().ShowView("我刚刚赢得了一枚徽章", captured_screenShot_bytes, badgeImage.sprite.texture.width / 4, badgeImage.sprite.texture.height / 4);

					 // The fade runs whatever the share result is.
					 ShareController.SharedController().SharingCompleteCallback = (success) =>
					 {
                         FadeIn();
					 };
				 }
				 else
				 {
					 FadeIn();
				 }
			 },
		()=>
			 {
				 FadeIn();
			 });
	}

	void FadeIn()
	{
		fadeUI.FadeIn();
		// The scene changes only when the fade reports that it has finished.
		fadeUI.OnFadeInComplete = () =>
		{
			ChangeScene();
		};
	}

	void ChangeScene()
	{
		// The story selection is cleared before the gameplay scene loads.
		Controller.cutSceneStoryNumber = 0;
		SceneManager.LoadScene("GamePlayScene");
	}
}
