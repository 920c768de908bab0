using System.IO;
using System.Reflection;
using ixraLor;
using UnityEngine;
using UnityStandIn;

// Unity's state is one per process, as on a device: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The simulated device as the start sets it up, and a player's hands on it.</summary>
static class Device
{
	public static void Reset(RuntimePlatform platform = RuntimePlatform.Android, bool online = true)
	{
		Host.Reset();
		Host.Out = TextWriter.Null;
		Host.Platform = platform;
		Host.Online = online;
		Host.AddLayer(8, "UI Button");
		Host.RegisterScene("logo", () => new GameObject("logo_scene").AddComponent<LogoScene>());
		Host.RegisterScene("game", () => new GameObject("game_scene").AddComponent<GameScene>());
		FreshLibrary();
	}

	// The library's statics that outlive Host.Reset start as in a new process.
	static void FreshLibrary()
	{
		Terminator._IsUpdate = true;
		Controller._IsIgnore = false;
		UIVariable._RelativeScale = UIVariable._AspectRatioRelativeScale = UIVariable._ScreenWidthRelativeScale = UIVariable._ScreenHeightRelativeScale = 1;
		foreach (string field in new[] { "_musicInfos", "_effectInfos" })
			((System.Collections.IDictionary)typeof(Audio).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		typeof(Audio).GetField("_playingMusicInfo", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		foreach (string field in new[] { "_isTurnUpMusic", "_isTurnUpEffect" })
			typeof(Audio).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
	}

	/// <summary>A fresh device with scene game loaded and settled on the menu.</summary>
	public static GameScene Game(RuntimePlatform platform = RuntimePlatform.Android, bool online = true)
	{
		Reset(platform, online);
		return Reload();
	}

	/// <summary>The game started again on the same device, prefs kept, as after a restart.</summary>
	public static GameScene Reload()
	{
		Host.LoadScene("game");
		Host.Run(1.5f);
		return GameObject.Find("game_scene").GetComponent<GameScene>();
	}

	public static void Tap(string entityName)
	{
		Host.Tap(Host.ScreenPointOf(UIManager.GetEntity(entityName).gameObject));
	}

	public static string Text(string entityName)
	{
		return ((UIText)UIManager.GetEntity(entityName))._Text;
	}

	public static T Get<T>(object owner, string field)
	{
		return (T)Field(owner, field).GetValue(owner);
	}

	public static void Set(object owner, string field, object value)
	{
		Field(owner, field).SetValue(owner, value);
	}

	private static FieldInfo Field(object owner, string field)
	{
		return owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
	}
}
