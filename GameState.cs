using UnityEngine;

/// <summary>
/// States of GameManager; in MAIN_MENU, InputManager's exit question quits.
/// </summary>
public class GameState {
	public const int NONE = 0;
	public const int PLAY = 1;
	public const int SHOP = 3;
	public const int STANDBY = 4;
	public const int ENDING = 5;
	public const int TIME_UP = 6;
	public const int MAIN_MENU = 7;
}
