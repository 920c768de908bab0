/*
 * State the game's classes share: the game state, the brick column's layout and the palette in use.
 */
using UnityEngine;

public static class Variable
{
	public static GameState _GameState;
	public static bool _IsPause;
	public static float _BrickFrameBottom;
	public static float _BrickHeight;
	public static float _ShadowPosition;
	public static Color32[] _CurrentPalette;
}
