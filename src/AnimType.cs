// The animation a cut-scene character plays (CutSceneCharacter.animType).
public enum AnimType
{
	kIdle,
	kJump,
	kFairyAdvice
}
