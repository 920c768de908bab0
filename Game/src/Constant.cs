/*
 * Fixed values of the game. Palettes 0-7 are the ones picked under Options: six colours each, kept
 * apart in hue and lightness for colour-blind players, all of one length so a brick's colour index
 * stays valid when the palette changes. Palette 8 is black-and-white mode's.
 */
using UnityEngine;

public class AchievementInfo
{
	public string ID;
	public string PrefKey;
	public int Value;
	public int IsGet;

	public AchievementInfo(string id, string prefKey, int value)
	{
		ID = id;
		PrefKey = prefKey;
		Value = value;
	}
}

public static class Constant
{
	public static readonly Color32[][] COLOUR_PALETTES =
	{
		Palette(0xE69F00, 0x56B4E9, 0x009E73, 0xF0E442, 0x0072B2, 0xCC79A7),
		Palette(0x4477AA, 0xEE6677, 0x228833, 0xCCBB44, 0x66CCEE, 0xAA3377),
		Palette(0xEE7733, 0x0077BB, 0x33BBEE, 0xEE3377, 0xCC3311, 0x009988),
		Palette(0xCC6677, 0x332288, 0xDDCC77, 0x117733, 0x88CCEE, 0x882255),
		Palette(0x77AADD, 0xEE8866, 0xEEDD88, 0xFFAABB, 0x99DDFF, 0x44BB99),
		Palette(0x648FFF, 0x785EF0, 0xDC267F, 0xFE6100, 0xFFB000, 0xFFFFFF),
		Palette(0x000000, 0x004488, 0xDDAA33, 0xBB5566, 0xFFFFFF, 0x999999),
		Palette(0x6699CC, 0x004488, 0xEECC66, 0x994455, 0x997700, 0xEE99AA),
		Palette(0x000000, 0xFFFFFF),
	};

	public static readonly AchievementInfo[] ACHIEVEMENTS_INFO_POINTS =
	{
		new AchievementInfo("YOUR_ACHIEVEMENT_ID_POINTS_100", "nbcbio_is_get_points_100_achievement", 100),
		new AchievementInfo("YOUR_ACHIEVEMENT_ID_POINTS_250", "nbcbio_is_get_points_250_achievement", 250),
		new AchievementInfo("YOUR_ACHIEVEMENT_ID_POINTS_500", "nbcbio_is_get_points_500_achievement", 500),
		new AchievementInfo("YOUR_ACHIEVEMENT_ID_POINTS_1000", "nbcbio_is_get_points_1000_achievement", 1000),
	};

	public static readonly AchievementInfo[] ACHIEVEMENTS_INFO_COMBO =
	{
		new AchievementInfo("YOUR_ACHIEVEMENT_ID_COMBO_10", "nbcbio_is_get_combo_10_achievement", 10),
		new AchievementInfo("YOUR_ACHIEVEMENT_ID_COMBO_30", "nbcbio_is_get_combo_30_achievement", 30),
		new AchievementInfo("YOUR_ACHIEVEMENT_ID_COMBO_50", "nbcbio_is_get_combo_50_achievement", 50),
		new AchievementInfo("YOUR_ACHIEVEMENT_ID_COMBO_100", "nbcbio_is_get_combo_100_achievement", 100),
	};

	// Ease rates per second: x for sideways moves (bricks, indicators), y for the column settling.
	public static readonly Vector2 BRICK_LERP_SPEED = new Vector2(10f, 8f);
	public static readonly Vector2 ADVERT_BANNER_SIZE = new Vector2(320f, 50f);
	public static readonly Color BLACK_AND_WHITE_MODE_BACKGROUND_COLOUR = new Color(0.5f, 0.5f, 0.5f);

	private static Color32[] Palette(params int[] rgbs)
	{
		Color32[] palette = new Color32[rgbs.Length];
		for (int i = 0; i < rgbs.Length; i++)
			palette[i] = new Color32((byte)(rgbs[i] >> 16), (byte)(rgbs[i] >> 8), (byte)rgbs[i], 255);
		return palette;
	}
}
