/// <summary>
/// The phases of GameMasterController: the opening, the menu, a running sequence (ACTION), the game
/// rounds, preferences, help and the steps of quitting.
/// </summary>
public enum enumGamePhase
{
	OPENING,
	MENU,
	ACTION,
	RUN,
	PREFS,
	HELP,
	ENDING,
	ENDTIME,
	ENDED
}
