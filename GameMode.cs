using UnityEngine;

/// <summary>
/// Game mode: 0 is the normal stage mode, 1 the timed blitz mode.
/// </summary>
public class GameMode {
	public const int NORMAL = 0;
	public const int BLITZ = 1;
	
	protected int _gameModeID;
	
	//-----------------------------------------------------------------
	public GameMode(int gameModeID) {
		_gameModeID = gameModeID;
	}
	
	//-----------------------------------------------------------------
	public virtual int GetGameModeID() {
		return _gameModeID;
	}
}
