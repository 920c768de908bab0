using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ixraLor;
using UnityEngine;
using UnityStandIn;
using Xunit;

/// <summary>Jobs 1-12 and 14, and the rules of play they rest on, driven through the scenes as a player would.</summary>
public class GameTests
{
	// A fresh device, How to Play already seen, from the menu into a round of the mode.
	static GameScene Play(string modeButton, int sensitivity = 0)
	{
		Device.Reset();
		// The keys go in after Reset and before Reload, so the game reads them at its start; left
		// unset, the mode button opens How to Play first, as Job03 shows, and Enter's check for
		// Play fails.
		CryptoPlayerPrefs.SetInt("nbcbio_is_seen_normal_how_to_play", 1);
		CryptoPlayerPrefs.SetInt("nbcbio_is_seen_reverse_how_to_play", 1);
		CryptoPlayerPrefs.SetInt("nbcbio_input_sensitivity", sensitivity);
		return Enter(Device.Reload(), modeButton);
	}

	static GameScene Enter(GameScene game, string modeButton)
	{
		Device.Tap("game_start_button");
		Host.Run(1);
		Device.Tap(modeButton);
		Host.Run(1.5f);
		// The tap at (320, 300) leaves Ready for Play, as Job06 also does after Retry; the waits
		// let the menus slide before the next tap lands.
		Host.Tap(new Vector2(320, 300));
		Host.Run(1.5f);
		Assert.Equal(GameState.Play, Variable._GameState);
		return game;
	}

	static List<Brick> Bricks()
	{
		List<Brick> bricks = new List<Brick>();
		// Walks the chain from BeginBrick through _LowerBrick and stops at the first link that
		// converts to false, so a destroyed brick ends the list as null does.
		for (Brick brick = Brick.BeginBrick; brick; brick = brick._LowerBrick)
			bricks.Add(brick);
		return bricks;
	}

	// Swipes a resting brick sideways, each indicator first set to the brick's colour or to another.
	static Brick Swipe(GameScene game, bool left, bool matchLeft, bool matchRight, float distance = 300, int frames = 6)
	{
		Brick brick;
		// Steps frame by frame until some brick rests in state None, so the drag never starts on a
		// bar that is still moving.
		while ((brick = Bricks().FirstOrDefault(b => b._State == BrickState.None)) == null)
			Host.Step();
		// other is the next palette index, wrapping: on a two-colour palette with colour 1 it is
		// (1 + 1) % 2 = 0, so it differs from colour whenever the palette has two or more entries.
		int colour = brick._UsingColourIndex, other = (colour + 1) % Variable._CurrentPalette.Length;
		// Setting both indicators just before the drag lets the caller choose which side shows the
		// brick's colour, and so whether the swipe is a hit or a miss.
		Device.Set(game, "_leftIndicatorColourIndex", matchLeft ? colour : other);
		Device.Set(game, "_rightIndicatorColourIndex", matchRight ? colour : other);
		Vector2 from = Host.ScreenPointOf(brick.BrickImage.gameObject);
		// The drag is purely horizontal, from the brick's image by distance pixels over frames
		// frames; the flick theory passes 40 px over 2 frames.
		Host.Drag(from, from + new Vector2(left ? -distance : distance, 0), frames);
		return brick;
	}

	static int Int(GameScene game, string field)
	{
		return Device.Get<int>(game, field);
	}

	static void EndRound(GameScene game)
	{
		// With 1 second left, 2 seconds of running take the clock to zero, ending the round in
		// Pause without any miss.
		Device.Set(game, "_time", 1);
		Host.Run(2);
		Assert.Equal(GameState.Pause, Variable._GameState);
	}

	static bool Shown(string name)
	{
		// Reads activeInHierarchy, so an entity counts as hidden when it or any parent is
		// inactive.
		return UIManager.GetEntity(name).gameObject.activeInHierarchy;
	}

	static AudioSource Music()
	{
		return (AudioSource)typeof(Audio).GetField("_music", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
	}

	static void NoErrors()
	{
		// Any printed line starting with "error:" fails the test even if every other assertion
		// held.
		Assert.DoesNotContain(Host.Printed, line => line.StartsWith("error:"));
	}

	[Fact]
	public void Job01_SplashFadesTheLogoForFourSecondsThenLoadsTheGame()
	{
		Device.Reset();
		Host.LoadScene("logo");
		// The red channel sampled at 0.5 s must have risen by 3.8 s; the game scene is not yet
		// loaded at 3.8 s but is by 4.2 s, which brackets the four-second splash.
		Host.Run(0.5f);
		UIImage logo = (UIImage)UIManager.GetEntity("logo_image");
		float early = logo._Colour.r;
		Host.Run(3.3f);
		Assert.True(logo._Colour.r > early);
		Assert.DoesNotContain("scene: game", Host.Printed);
		Host.Run(0.4f);
		Assert.Contains("scene: game", Host.Printed);
		Assert.NotNull(GameObject.Find("game_scene"));
		NoErrors();
	}

	[Fact]
	public void Job02_MenuBricksSlideAwayByThemselvesAndComeBackInNewColours()
	{
		Device.Game();
		List<Brick> bricks = Bricks();
		Color[] before = bricks.Select(b => b.BrickImage._Colour).ToArray();
		// A bar takes its new colour only off the screen, so a new colour at rest means it went and came back.
		Func<bool> cameBackRecoloured = () => bricks.Where((b, i) => b._State == BrickState.None && b._Position.x == 0 && b.BrickImage._Colour != before[i]).Any();
		// The 1800-frame bound makes a bar that never returns fail the test rather than hang it.
		for (int frame = 0; frame < 1800 && !cameBackRecoloured(); frame++)
			Host.Step();
		Assert.True(cameBackRecoloured());
		Assert.Equal(GameState.Menu, Variable._GameState);
		NoErrors();
	}

	[Fact]
	public void Job03_FirstGameOfADirectionOpensHowToPlayThenReadyShowsTheModeAndItsBest()
	{
		GameScene game = Device.Game();
		// The best is stored before the mode is chosen, so the Ready panel must read it from
		// prefs; visiting sets only the reverse flag, and the normal one stays 0.
		CryptoPlayerPrefs.SetInt("nbcbio_reverse_one_way_mode_high_score", 42);
		Device.Tap("game_start_button");
		Host.Run(1);
		Device.Tap("reverse_one_way_mode_button");
		Host.Run(1.5f);
		Assert.Equal(GameState.Menu, Variable._GameState);
		Assert.Equal(Locale.GetString((int)StringIndex.HowToPlay1), Device.Text("how_to_play_description_text"));
		Assert.Equal(1, CryptoPlayerPrefs.GetInt("nbcbio_is_seen_reverse_how_to_play", 0));
		Assert.Equal(0, CryptoPlayerPrefs.GetInt("nbcbio_is_seen_normal_how_to_play", 0));
		// The back button is reached through a private field of GameScene rather than a named
		// entity.
		Host.Tap(Host.ScreenPointOf(Device.Get<UIImage>(game, "_howToPlayBackButton").gameObject));
		Host.Run(2);
		Assert.Equal(GameState.Ready, Variable._GameState);
		Assert.True(Shown("ready_ui_pin"));
		Assert.Equal("Reverse One Way Mode", Device.Text("mode_text"));
		Assert.Equal("Best <i>42</i>", Device.Text("ready_high_score_text"));
		Assert.Equal("music_reverse", Music().clip.name);
		NoErrors();
	}

	[Fact]
	public void Job04_ARoundScoresAHitCountsTheClockDownAndRaisesThePitchNearTheEnd()
	{
		GameScene game = Play("one_way_mode_button");
		Swipe(game, true, true, false);
		Assert.Equal(5, Int(game, "_score"));
		Assert.Equal(1, Int(game, "_combo"));
		Host.Run(1);
		Assert.Equal("5", Device.Text("score_text"));
		Assert.Equal(58, Int(game, "_time"));
		Assert.Equal("58", Device.Text("time_text"));
		// With the clock set to 15, one second later it shows 14 and the music pitch is 1.02,
		// compared to three decimal places.
		Device.Set(game, "_time", 15);
		Host.Run(1);
		Assert.Equal("14", Device.Text("time_text"));
		Assert.Equal(1.02f, Music().pitch, 3);
		NoErrors();
	}

	[Fact]
	public void Job05_TheEndOfARoundShowsTheResultAndSavesANewBestAndResumeStaysOff()
	{
		GameScene game = Play("two_way_mode_button");
		Swipe(game, true, true, false);
		EndRound(game);
		Host.Run(1);
		Assert.True(Shown("pause_ui_pin"));
		Assert.Equal("<i>5</i>", Device.Text("pause_score_text"));
		Assert.True(Shown("new_high_score_text"));
		Assert.Equal(5, CryptoPlayerPrefs.GetInt("nbcbio_two_way_mode_high_score", 0));
		Assert.EndsWith("<size=50>5</size></i>", Device.Text("pause_high_score_text"));
		Assert.Equal("Best <i>5</i>", Device.Text("ready_high_score_text"));
		// A pause that ended a round cannot be resumed, so the state is checked at once, with no
		// wait for a transition.
		Device.Tap("resume_button");
		Assert.Equal(GameState.Pause, Variable._GameState);
		NoErrors();
	}

	[Fact]
	public void Job06_PauseByBarOrEscapeThenResumeRetryAndMainMenu()
	{
		GameScene game = Play("one_way_mode_button");
		Device.Tap("pause_button");
		Host.Run(1);
		Assert.Equal(GameState.Pause, Variable._GameState);
		// _time is sampled in Pause and compared 2 s later, so a clock still ticking while paused
		// fails here.
		int time = Int(game, "_time");
		Host.Run(2);
		Assert.Equal(time, Int(game, "_time"));
		Device.Tap("resume_button");
		Host.Run(1);
		Assert.Equal(GameState.Play, Variable._GameState);
		Assert.False(Shown("pause_ui_pin"));
		Host.PressKey(KeyCode.Escape);
		Host.Run(1);
		Assert.Equal(GameState.Pause, Variable._GameState);
		Device.Tap("retry_button");
		Host.Run(1.5f);
		Assert.Equal(GameState.Ready, Variable._GameState);
		// Retry returns to Ready, not Play, so the score is blank and another screen tap is needed
		// to play.
		Assert.Equal("----", Device.Text("score_text"));
		Host.Tap(new Vector2(320, 300));
		Host.Run(1);
		Assert.Equal(GameState.Play, Variable._GameState);
		Device.Tap("pause_button");
		Host.Run(1);
		Device.Tap("main_menu_button");
		Host.Run(1.5f);
		Assert.Equal(GameState.Menu, Variable._GameState);
		Assert.True(Shown("game_start_button"));
		Assert.False(Shown("pause_ui_pin"));
		Assert.Equal("music_default", Music().clip.name);
		NoErrors();
	}

	[Fact]
	public void Job07_OptionsAreSavedAndReadBackAtTheNextStart()
	{
		// Both starts share one temporary prefs file, set after each Reset, so the second start
		// reads what the first saved.
		string prefs = Path.GetTempFileName();
		Device.Reset();
		Host.PrefsFile = prefs;
		Device.Reload();
		Device.Tap("options_button");
		Host.Run(1);
		Device.Tap("option_sound_toggle_button");
		Device.Tap("option_music_toggle_button");
		Device.Tap("adjusting_input_sensitivity_button");
		Device.Tap("sample_change_down_button");
		Host.Run(1);
		Assert.Equal(0, Music().volume);

		Device.Reset();
		Host.PrefsFile = prefs;
		GameScene game = Device.Reload();
		Assert.False(Audio.IsTurnUpEffect);
		Assert.False(Audio.IsTurnUpMusic);
		Assert.Equal("Sound Off", Device.Text("option_sound_toogle_text"));
		Assert.Equal("Music Off", Device.Text("option_music_toggle_text"));
		Assert.Equal("Input Slow", Device.Text("adjusting_input_sensitivity_text"));
		// Slow input makes the minimum slide a tenth of the screen width.
		Assert.Equal(Screen.width * 0.1f, Device.Get<float>(game, "_minimalSlidingDistance"));
		Assert.Equal("<i>2</i>", Device.Text("sample_change_text"));
		Color32[] palette = Constant.COLOUR_PALETTES[1];
		Assert.Equal((Color)palette[0], ((UIImage)UIManager.GetEntity("colour_sample_image_0"))._Colour);
		Assert.Same(palette, Variable._CurrentPalette);
		// Bars in Slide are skipped because a bar takes its new colour only off screen; each
		// resting bar must show its index in the saved palette.
		for (Brick brick = Brick.BeginBrick; brick; brick = brick._LowerBrick)
			if (brick._State != BrickState.Slide)
				Assert.Equal((Color)palette[brick._UsingColourIndex], brick.BrickImage._Colour);
		// The pause panel's switch is the same choice.
		CryptoPlayerPrefs.SetInt("nbcbio_is_seen_normal_how_to_play", 1);
		Enter(game, "one_way_mode_button");
		Device.Tap("pause_button");
		Host.Run(1);
		Device.Tap("pause_sound_toggle_button");
		Assert.True(Audio.IsTurnUpEffect);
		Assert.Equal("Sound On", Device.Text("option_sound_toogle_text"));
		File.Delete(prefs);
		NoErrors();
	}

	[Fact]
	public void Job08_HowToPlayFromTheMenuAndBack()
	{
		GameScene game = Device.Game();
		Device.Tap("how_to_play_button");
		Host.Run(1);
		Assert.Equal(Locale.GetString((int)StringIndex.HowToPlay0), Device.Text("how_to_play_description_text"));
		// While How to Play is open the start button sits past the right edge, and after Back it
		// is inside the screen again.
		Assert.True(Host.ScreenPointOf(UIManager.GetEntity("game_start_button").gameObject).x > Screen.width);
		Host.Tap(Host.ScreenPointOf(Device.Get<UIImage>(game, "_howToPlayBackButton").gameObject));
		Host.Run(1);
		Assert.Equal(GameState.Menu, Variable._GameState);
		Assert.InRange(Host.ScreenPointOf(UIManager.GetEntity("game_start_button").gameObject).x, 0, Screen.width);
		NoErrors();
	}

	[Fact]
	public void Job09_CreditsPlayTheirMusicAndOpenTheFourLinks()
	{
		Device.Game();
		Device.Tap("credits_button");
		Host.Run(1.5f);
		Assert.Equal("music_credit", Music().clip.name);
		foreach (string button in new[] { "composer_button", "homepage_button", "flip_duck_button", "castle_duck_button" })
			Device.Tap(button);
		// The four links must open in the order tapped, and no other "open url" line may be
		// printed.
		Assert.Equal(new[] { "open url: http://composer.example/", "open url: http://studio.example/",
			"open url: https://apps.example/android/flip-duck/", "open url: https://apps.example/android/castle-duck/" },
			Host.Printed.Where(line => line.StartsWith("open url: ")));
		Device.Tap("credit_menu_back_button");
		Host.Run(1.5f);
		Assert.Equal("music_default", Music().clip.name);
		Assert.InRange(Host.ScreenPointOf(UIManager.GetEntity("game_start_button").gameObject).y, 0, Screen.height);
		NoErrors();
	}

	[Fact]
	public void Job10_TheLocalBannerSlidesInAfterFiveSecondsAndATapInPlayPausesAndOpensItsGame()
	{
		GameScene game = Device.Game();
		UISprite banner = (UISprite)UIManager.GetEntity("local_advert_banner");
		// Reload has already run 1.5 s, so at 4.5 s the banner is still a full height out; Enter
		// adds 4 s, and one more second brings it to 0.
		Host.Run(3);
		Assert.Equal(banner._Size.y, banner._Position.y);
		CryptoPlayerPrefs.SetInt("nbcbio_is_seen_normal_how_to_play", 1);
		Enter(game, "one_way_mode_button");
		Host.Run(1);
		Assert.Equal(0, banner._Position.y);
		Device.Tap("local_advert_banner");
		Assert.Equal(GameState.Pause, Variable._GameState);
		// Which link opens depends on the banner's current sprite: index 1 gives one game, any
		// other index the other.
		Assert.Contains(banner._SpriteIndex == 1 ? "open url: https://apps.example/android/castle-duck/"
			: "open url: https://apps.example/android/flip-duck/", Host.Printed);
		NoErrors();
	}

	[Fact]
	public void Job11_EscapeOnTheMenuAsksOkQuitsCancelOrEscapeCloses()
	{
		Device.Game();
		Host.PressKey(KeyCode.Escape);
		// Two frames after each key press let the popup react; the same Escape that opens it
		// closes it, and Cancel closes it without quitting.
		Host.Step(2);
		Assert.True(Popup.CheckActive());
		Assert.Equal("Quit the game?", Popup._Text._Text);
		Host.PressKey(KeyCode.Escape);
		Host.Step(2);
		Assert.False(Popup.CheckActive());
		Host.PressKey(KeyCode.Escape);
		Host.Step(2);
		Device.Tap("popup_cancle_button");
		Assert.False(Popup.CheckActive());
		Assert.False(Host.HasQuit);
		Host.PressKey(KeyCode.Escape);
		Host.Step(2);
		Device.Tap("popup_ok_button");
		Assert.True(Host.HasQuit);
		NoErrors();
	}

	[Fact]
	public void Job12_AChangeOfScreenSizeLaysOutAsAStartAtThatSize()
	{
		string[] names = { "game_start_button", "title_image", "dash_board_back_image", "local_advert_banner" };
		Device.Reset();
		// The reference layout comes from a start made at 768 by 1024 and left 14 s to settle; the
		// second start switches size afterwards and must, after 9 s, put every checked entity and
		// bar row on the same points.
		Host.SetScreen(768, 1024);
		Host.LoadScene("logo");
		Host.Run(14);
		Vector2[] expected = names.Select(n => Host.ScreenPointOf(UIManager.GetEntity(n).gameObject)).ToArray();
		float[] rows = Bricks().Select(b => Host.ScreenPointOf(b.BrickImage.gameObject).y).ToArray();

		Device.Game();
		Host.SetScreen(768, 1024);
		Host.Run(9);
		for (int i = 0; i < names.Length; i++)
			Assert.Equal(expected[i], Host.ScreenPointOf(UIManager.GetEntity(names[i]).gameObject));
		Assert.Equal(rows, Bricks().Select(b => Host.ScreenPointOf(b.BrickImage.gameObject).y));
		NoErrors();
	}

	[Fact]
	public void Job14_AMissShakesTheView()
	{
		GameScene game = Play("one_way_mode_button");
		Transform camera = Camera.main.transform;
		Vector3 rest = camera.localPosition;
		Swipe(game, true, true, false);
		// Two frames after a hit the camera has not moved, a miss moves it, and 0.5 s later it is
		// back at rest.
		Host.Step(2);
		Assert.Equal(rest, camera.localPosition);
		Swipe(game, true, false, false);
		Host.Step(2);
		Assert.NotEqual(rest, camera.localPosition);
		Host.Run(0.5f);
		Assert.Equal(rest, camera.localPosition);
		NoErrors();
	}

	[Fact]
	public void HitsScoreFiveAndEveryThirdInARowAddsTwoSecondsAndComboOverThree()
	{
		GameScene game = Play("one_way_mode_button");
		// A large negative _tickTock keeps the clock from counting down during the swipes, so
		// _time moves only by the bonuses, as the last check needs.
		Device.Set(game, "_tickTock", -1000f);
		int time = Int(game, "_time");
		// Each hit adds 5, except the third, which adds 6, and the sixth, which adds 7; each of
		// those two also adds two seconds, 4 in all.
		int[] scores = { 5, 10, 16, 21, 26, 33 };
		foreach (int score in scores)
		{
			Swipe(game, true, true, false);
			Assert.Equal(score, Int(game, "_score"));
		}
		Assert.Equal(6, Int(game, "_combo"));
		Assert.Equal(time + 4, Int(game, "_time"));
	}

	[Fact]
	public void PastTwoHundredFiftyPointsTheIndicatorsRunFaster()
	{
		GameScene game = Play("one_way_mode_button");
		// From 245, the first hit reaches 250 and the factor stays 1; the second reaches 255,
		// giving 255 / 250 = 1.02.
		Device.Set(game, "_score", 245);
		Swipe(game, false, false, true);
		Assert.Equal(1f, Device.Get<float>(game, "_difficult"));
		Swipe(game, false, false, true);
		Assert.Equal(255 / 250f, Device.Get<float>(game, "_difficult"));
	}

	[Theory]
	[InlineData(75, 70)] // past 74 s the cost stays at 5
	[InlineData(29, 27)] // time / 15 + 1
	[InlineData(1, 0)]   // the clock runs out: the round ends
	public void AMissCostsOneToFiveSecondsAndTheCombo(int time, int left)
	{
		GameScene game = Play("one_way_mode_button");
		Device.Set(game, "_tickTock", -1000f);
		Device.Set(game, "_combo", 2);
		Device.Set(game, "_time", time);
		// The cost is time / 15 + 1 in integer division, capped at 5: 29 gives 1 + 1 = 2, leaving
		// 27; 75 would give 6 but costs 5, leaving 70.
		Swipe(game, true, false, false);
		Assert.Equal(left, Int(game, "_time"));
		Assert.Equal(0, Int(game, "_combo"));
		Assert.Equal(0, Int(game, "_score"));
		Assert.Equal(left > 0 ? GameState.Play : GameState.Pause, Variable._GameState);
	}

	[Fact]
	public void AnIndicatorRunningOutCostsLikeAMiss()
	{
		GameScene game = Play("two_way_mode_button");
		Device.Set(game, "_tickTock", -1000f);
		Device.Set(game, "_combo", 2);
		Device.Set(game, "_time", 60);
		Device.Set(game, "_leftIndicatorTimer", 4.9f);
		Device.Set(game, "_rightIndicatorTimer", 0f);
		Host.Run(0.2f);
		// From 60 s the cost is 60 / 15 + 1 = 5, the same as a miss, leaving 55.
		Assert.Equal(55, Int(game, "_time"));
		Assert.Equal(0, Int(game, "_combo"));
	}

	[Theory]
	[InlineData(false, true)] // away from the indicator of its colour: a hit
	[InlineData(true, false)] // toward it: a miss
	public void ReverseScoresASwipeAwayFromItsColour(bool swipeLeft, bool hit)
	{
		GameScene game = Play("reverse_two_way_mode_button");
		// The left indicator holds the brick's colour; after one step the brick's side of travel
		// shows it moved the way it was swiped, whether the swipe scored or not.
		Brick brick = Swipe(game, swipeLeft, true, false);
		Assert.Equal(hit ? 5 : 0, Int(game, "_score"));
		Assert.Equal(hit ? 1 : 0, Int(game, "_combo"));
		Host.Step();
		Assert.Equal(swipeLeft, brick._Position.x < 0);
	}

	[Fact]
	public void BlackAndWhitePlaysTwoColoursOnGreyAndCountsOnlyTheSideSwipedTo()
	{
		GameScene game = Play("black_and_white_mode_button");
		Assert.Same(Constant.COLOUR_PALETTES[8], Variable._CurrentPalette);
		Assert.All(Bricks(), b => Assert.InRange(b._UsingColourIndex, 0, 1));
		Assert.Equal(Constant.BLACK_AND_WHITE_MODE_BACKGROUND_COLOUR, UIManager.GetUICameraBackgroundColour());
		// The bar shows both indicators' colour: only the right one, swiped to, counts and is used up.
		Device.Set(game, "_leftIndicatorTimer", 2f);
		Swipe(game, false, true, true);
		Assert.Equal(5, Int(game, "_score"));
		Assert.True(Device.Get<float>(game, "_leftIndicatorTimer") > 2);
	}

	[Fact]
	public void HardcoreHasNoClockAndEndsAtTheFirstMiss()
	{
		GameScene game = Play("hardcore_mode_button");
		// Hardcore plays six bricks; the first miss ends the round at once, saves 5 as the mode's
		// best, and leaves a pause that cannot be resumed.
		Assert.Equal(6, Bricks().Count);
		Host.Run(1);
		Assert.Equal("----", Device.Text("time_text"));
		Swipe(game, true, true, false);
		Assert.Equal(GameState.Play, Variable._GameState);
		Swipe(game, true, false, false);
		Assert.Equal(GameState.Pause, Variable._GameState);
		Assert.Equal(5, CryptoPlayerPrefs.GetInt("nbcbio_hardcore_mode_high_score", 0));
		Host.Run(1);
		Device.Tap("resume_button");
		Host.Run(1);
		Assert.Equal(GameState.Pause, Variable._GameState);
	}

	[Fact]
	public void BricksKeepDistinctColoursWhileThePaletteHasMoreColoursThanBricks()
	{
		GameScene game = Play("one_way_mode_button");
		for (int i = 0; i < 5; i++)
		{
			// Before and after each of five hits, the five bricks must show five different palette
			// indices.
			Assert.Equal(5, Bricks().Select(b => b._UsingColourIndex).Distinct().Count());
			Swipe(game, true, true, false);
		}
		Assert.Equal(5, Bricks().Select(b => b._UsingColourIndex).Distinct().Count());
	}

	[Theory]
	[InlineData(1, false)] // slow: a 40 px flick is under 10 % of the width and snaps back
	[InlineData(0, true)]  // normal: any flick counts
	public void AShortFlickCountsOnlyPastTheSensitivityThreshold(int sensitivity, bool counts)
	{
		GameScene game = Play("one_way_mode_button", sensitivity);
		Device.Set(game, "_tickTock", -1000f);
		int time = Int(game, "_time");
		Brick brick = Swipe(game, true, true, false, 40, 2);
		Assert.Equal(counts ? 5 : 0, Int(game, "_score"));
		// The clock is unchanged in both cases, so a flick under the threshold snaps back to
		// Release without costing time as a miss would.
		Assert.Equal(time, Int(game, "_time"));
		Assert.Equal(counts ? BrickState.Slide : BrickState.Release, brick._State);
	}

	[Fact]
	public void TheBestOfEachModeSurvivesARestartAndAWorseRoundKeepsIt()
	{
		GameScene game = Play("one_way_mode_button");
		Swipe(game, true, true, false);
		Swipe(game, true, true, false);
		EndRound(game);
		// Reload keeps the prefs, so the 10 from two hits is shown again; a later round of 5
		// leaves it, and the two-way mode's best stays 0.
		game = Enter(Device.Reload(), "one_way_mode_button");
		Assert.Equal("Best <i>10</i>", Device.Text("ready_high_score_text"));
		Swipe(game, true, true, false);
		EndRound(game);
		Assert.Equal(10, CryptoPlayerPrefs.GetInt("nbcbio_one_way_mode_high_score", 0));
		Assert.False(Shown("new_high_score_text"));
		Assert.EndsWith("<size=50>10</size></i>", Device.Text("pause_high_score_text"));
		Assert.Equal(0, CryptoPlayerPrefs.GetInt("nbcbio_two_way_mode_high_score", 0));
	}
}
