// What GameController does after a restart reloads the scene; kNone (the default) does nothing.
public enum RestartType
{
	kNone,
	kOffline,
	kBattles,
	kMoreGames
}
