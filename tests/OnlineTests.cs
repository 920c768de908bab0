using System.Linq;
using ixraLor;
using UnityEngine;
using UnityStandIn;
using Xunit;

/// <summary>Job 13: the online jobs through the sign-in and ad stand-ins, and none of them offline.</summary>
public class OnlineTests
{
	const string TWO_WAY_BOARD = "YOUR_LEADERBOARD_ID_TWO_WAY_MODE";
	// What the sign-in, social and ad stand-ins print begins with one of these.
	static readonly string[] SERVICES = { "play games:", "social:", "game center:", "ads:" };

	// From the menu into a two-way round, past Ready.
	static GameScene Play(RuntimePlatform platform, bool online = true)
	{
		GameScene game = Device.Game(platform, online);
		CryptoPlayerPrefs.SetInt("nbcbio_is_seen_normal_how_to_play", 1);
		Device.Tap("game_start_button");
		Host.Run(1);
		Device.Tap("two_way_mode_button");
		Host.Run(1.5f);
		Host.Tap(new Vector2(320, 300));
		Host.Run(1.5f);
		Assert.Equal(GameState.Play, Variable._GameState);
		return game;
	}

	// Swipes (once there is one) a resting brick of the left indicator's colour to the left: a hit.
	static void Hit(GameScene game)
	{
		Brick brick = null;
		for (int frame = 0; brick == null && frame < 300; frame++)
		{
			Host.Step();
			int colour = Device.Get<int>(game, "_leftIndicatorColourIndex");
			for (brick = Brick.BeginBrick; brick != null && (brick._State != BrickState.None || brick._UsingColourIndex != colour); brick = brick._LowerBrick) ;
		}
		int score = Device.Get<int>(game, "_score");
		Vector2 point = Host.ScreenPointOf(brick.BrickImage.gameObject);
		Host.Drag(point, point - new Vector2(300, 0));
		Assert.Equal(score + 5, Device.Get<int>(game, "_score"));
	}

	// Plays one hit, lets the clock run out, then opens the pause panel's leaderboard.
	static void RoundThenLeaderboard(GameScene game)
	{
		Hit(game);
		Device.Set(game, "_time", 1);
		Host.Run(1.5f);
		Assert.Equal(GameState.Pause, Variable._GameState);
		Host.Run(1);
		Device.Tap("pause_leader_board_button");
	}

	[Fact]
	public void AndroidSignsInAndRequestsTheBannerAtStart()
	{
		Device.Game(RuntimePlatform.Android);
		Assert.Contains("play games: signed in", Host.Printed);
		Assert.Contains("ads: banner YOUR_AD_UNIT_ID requested at Top", Host.Printed);
	}

	[Fact]
	public void AndroidLeaderboardShowsTheBestAfterARound()
	{
		RoundThenLeaderboard(Play(RuntimePlatform.Android));
		Assert.Contains("play games: leaderboard " + TWO_WAY_BOARD + " best 5", Host.Printed);
	}

	[Fact]
	public void AndroidComboAchievementIsReportedOnce()
	{
		GameScene game = Play(RuntimePlatform.Android);
		Device.Set(game, "_combo", Constant.ACHIEVEMENTS_INFO_COMBO[0].Value - 1);
		Hit(game);
		Hit(game);
		string id = Constant.ACHIEVEMENTS_INFO_COMBO[0].ID;
		Assert.Single(Host.Printed, "play games: progress 100 -> " + id);
		Host.PressKey(KeyCode.Escape);
		Host.Run(1);
		Device.Tap("pause_achievements_button");
		Assert.Contains("play games: achievement " + id + " unlocked", Host.Printed);
	}

	[Fact]
	public void IPhoneLeaderboardGoesThroughGameCenter()
	{
		RoundThenLeaderboard(Play(RuntimePlatform.IPhonePlayer));
		Assert.Contains("game center: leaderboard " + TWO_WAY_BOARD + " (AllTime): best 5", Host.Printed);
	}

	[Fact]
	public void OfflineNothingIsReportedOrShown()
	{
		GameScene game = Play(RuntimePlatform.Android, false);
		Device.Set(game, "_combo", Constant.ACHIEVEMENTS_INFO_COMBO[0].Value - 1);
		RoundThenLeaderboard(game);
		Device.Tap("pause_achievements_button");
		Assert.DoesNotContain(Host.Printed, line => SERVICES.Any(line.StartsWith));
	}
}
