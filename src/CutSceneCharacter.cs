using System;
using UnityEngine;

// One character of a cut scene: walks walkTime seconds, plays its animation, may start the shared
// interaction and tells when its action is complete.
public class CutSceneCharacter : MonoBehaviour
{
	public CutSceneType sceneType;
	public AnimType animType;
	public float walkTime;

	public Action<int, CutSceneCharacter> onActionComplete;
	public Action<CutSceneCharacter> onStartInteraction;
	public Action<CutSceneCharacter> onUpdateMessage;

	public void InitialSetup()
	{
		throw new System.NotImplementedException("Cut scenes: a character's starting pose");
	}

	public void Init(int index)
	{
		throw new System.NotImplementedException("Cut scenes: a character's action");
	}

	public void Interact()
	{
		throw new System.NotImplementedException("Cut scenes: the characters' interaction");
	}
}
