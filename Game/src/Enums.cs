/*
 * Keys of the locale table (StringIndex and ModeNameIndex share it, so their values never meet)
 * and of the audio list.
 */
public enum StringIndex
{
	GameStart, Options, LeaderBoard, Achievements, HowToPlay, Credits, Back,
	OneWay, TwoWay, ReverseOneWay, ReverseTwoWay, BlackAndWhite, Hardcore,
	OneWayMode, TwoWayMode, ReverseOneWayMode, ReverseTwoWayMode, BlackAndWhiteMode, HardcoreMode,
	HighScore, HighScoreFriend, HowToPlay0, HowToPlay1, Time, Score, ColourBlindSupport, CreditText,
	TapToStart, PauseHelp, Combo, Second, Point, PauseScore, NewRecord, Resume, Retry, MainMenu
}

public enum ModeNameIndex { Up = 100, Silent, On, Off, Normal, Slow, Quick }

public enum MusicIndex { Default, Credit, Normal, Reverse, Senior }

public enum EffectSoundIndex { Down, Up, Touch, Bonus, Beat, Winner }
