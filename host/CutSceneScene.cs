/*
 * Build makes the cut scene's objects in code: a camera, a canvas with the share popup and fade
 * panel, and a CutSceneController with its audio source, captions, badge and two character groups.
 * The popup and fade are made through Build.Panel, so the host's reports list them as opened or
 * closed. The popup's buttons are made through Build.Button, so the `press` handlers reach them.
 * Characters and clips come from the helpers below.
 */
using UnityEngine;
using UnityEngine.UI;

// The story's cut scene: CutSceneController with its captions, share popup and fade, and two chapters
// (story numbers 1 and 2) whose placeholder characters act one after another. The chapter played is
// Controller.cutSceneStoryNumber; at its end the share popup asks (`press Popup.OnYesPressed` or
// `press Popup.OnNoPressed`), the screen fades and GamePlayScene loads.
public static class CutSceneScene
{
	public const string Name = "CutScene";

	public static void Build()
	{
		var camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 2, -8);

		var canvas = new GameObject("Canvas");
		// The popup's buttons are registered in Build.Controls under these handler names. Press
		// refuses a control that is not active in the hierarchy, so the buttons answer only while
		// the popup is showing.
		var popup = global::Build.Panel("Share Popup", canvas.transform, true).AddComponent<Popup>();
		popup.messageText = global::Build.Add<Text>("Message", popup.transform);
		popup.okButton = Button("Ok Button", popup.gameObject, "Popup.OnOkPressed", popup.OnOkPressed);
		popup.yesButton = Button("Yes Button", popup.gameObject, "Popup.OnYesPressed", popup.OnYesPressed);
		popup.noButton = Button("No Button", popup.gameObject, "Popup.OnNoPressed", popup.OnNoPressed);
		// The popup is hidden only after its text and buttons are wired. The same applies to the
		// fade at 701.
		popup.gameObject.SetActive(false);
		var fade = global::Build.Panel("Fade", canvas.transform, true).AddComponent<FadeInFadeOut>();
		fade.gameObject.SetActive(false);

		var go = new GameObject("CutSceneController");
		var controller = go.AddComponent<CutSceneController>();
		// The source stays silent until a clip is played on it. Loop makes a chapter's 60 s
		// background clip repeat for as long as the chapter lasts.
		controller.backgroundSource = go.AddComponent<AudioSource>();
		controller.backgroundSource.playOnAwake = false;
		controller.backgroundSource.loop = true;
		controller.messageText = global::Build.Add<Text>("Caption", canvas.transform);
		controller.messageMiddleText = global::Build.Add<Text>("Middle Caption", canvas.transform);
		controller.badgeImage = global::Build.Add<Image>("Badge", canvas.transform);
		controller.badgeImage.sprite = new Sprite { name = "Badge" };
		controller.popup = popup;
		controller.fadeUI = fade;

		controller.characterGroups = new[]
		{
			new CutSceneCharacterGroup
			{
				storyNumber = 1,
				characters = new[]
				{
					Character("Hero", CutSceneType.kTakeAway, AnimType.kIdle, 2f, -3),
					Character("Fairy", CutSceneType.kTakeAway, AnimType.kFairyAdvice, 1f, 0),
					Character("Thief", CutSceneType.kTakeAway, AnimType.kJump, 1.5f, 3)
				},
				messages = new[]
				{
					Message("CharacterName 在山谷里醒来，蛋不见了。", 0.5f),
					Message("仙女说：CharacterName，去找回你的蛋吧！", 0.5f)
				},
				middleMessage = Message("第一章：失窃的蛋", 1f),
				middleMessageClip = Clip("Chapter 1 Theme", 30f),
				soundClip = Clip("Chapter 1 Background", 60f)
			},
			new CutSceneCharacterGroup
			{
				storyNumber = 2,
				characters = new[]
				{
					Character("Hero Returns", CutSceneType.kFinal, AnimType.kIdle, 1f, -2),
					Character("Family", CutSceneType.kFinal, AnimType.kJump, 1f, 2)
				},
				messages = new[]
				{
					Message("CharacterName 带着蛋回家了。", 0.5f),
					Message("全家团聚，CharacterName 是英雄！", 0.5f)
				},
				middleMessage = Message("终章：回家", 1f),
				middleMessageClip = Clip("Chapter 2 Theme", 30f),
				soundClip = Clip("Chapter 2 Background", 60f)
			}
		};
	}

	/// <summary>
	/// This wraps Build.Button and hands back the GameObject rather than the Button component,
	/// which is what the popup's button fields are given here.
	/// </summary>
	static GameObject Button(string name, GameObject parent, string handler, System.Action onClick)
	{
		return global::Build.Button(name, parent.transform, handler, onClick).gameObject;
	}

	// A placeholder model, hidden until its chapter plays; its animator has a state for each AnimType
	// (kIdle the default, looping).
	static CutSceneCharacter Character(string name, CutSceneType sceneType, AnimType animType, float walkTime, float x)
	{
		var go = new GameObject(name);
		// Characters stand on the line z = 0, spread along x in front of the camera at z = -8.
		// Chapter 1 uses x = -3, 0 and 3; chapter 2 uses -2 and 2.
		go.transform.position = new Vector3(x, 0, 0);
		var animator = go.AddComponent<Animator>();
		// Every character gets all three states, whatever its own animType is. This lets any
		// AnimType chosen in the groups above find a state to play: kIdle lasts 1 s and loops, and
		// the other two last 2 s and play once.
		animator.AddState(AnimType.kIdle.ToString(), 1f, true);
		animator.AddState(AnimType.kJump.ToString(), 2f, false);
		animator.AddState(AnimType.kFairyAdvice.ToString(), 2f, false);
		var character = go.AddComponent<CutSceneCharacter>();
		character.sceneType = sceneType;
		character.animType = animType;
		character.walkTime = walkTime;
		go.SetActive(false);
		return character;
	}

	static CutSceneMessage Message(string text, float showDelay)
	{
		return new CutSceneMessage { message = text, showDelay = showDelay };
	}

	// A blank clip of that many seconds.
	static AudioClip Clip(string name, float seconds)
	{
		// The sample count is seconds × 44100 on one channel at 44100 Hz, so the clip lasts
		// exactly that many seconds. For example, 30 s gives 1,323,000 samples and 60 s gives
		// 2,646,000.
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}
}
