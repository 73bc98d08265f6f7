// The kind of cut scene a character takes part in (CutSceneCharacter.sceneType).
public enum CutSceneType
{
	kTakeAway,
	kFinal
}
