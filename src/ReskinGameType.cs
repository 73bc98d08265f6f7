// The game's skin; its name is the Resources folder of the player prefab ("<CurrentSkin>/Player").
// GameController.CurrentSkin is never set, so the first member is the one in use.
public enum ReskinGameType
{
	Trex
}
