using System;
using UnityEngine;

// The characters, captions and music of one story's cut scene.
[Serializable]
public class CutSceneCharacterGroup
{
	public int storyNumber;
	public CutSceneCharacter[] characters;
	public CutSceneMessage[] messages;
	public CutSceneMessage middleMessage;
	public AudioClip middleMessageClip;
	public AudioClip soundClip;
}
