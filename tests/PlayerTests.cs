using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>The start, run as a player would run it: a script on standard input, what the device shows on standard output.</summary>
public class PlayerTests
{
	[Fact]
	public void StartRunsAScriptFromTheLogoToTheMenuScreenAndLaysItOutAgainAtANewSize()
	{
		string prefs = Path.GetTempFileName();
		ProcessStartInfo start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
		};
		foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"), "--prefs", prefs })
			start.ArgumentList.Add(arg);
		using (Process player = Process.Start(start))
		{
			player.StandardInput.Write("wait 5\nscreen\nkey Space\nresize 768 1024\nwait 0.5\nscreen\n");
			player.StandardInput.Close();
			string output = player.StandardOutput.ReadToEnd();
			player.WaitForExit();
			File.Delete(prefs);
			Assert.Equal(0, player.ExitCode);
			Assert.Matches("(?s)^scene: logo\n> wait 5\nscene: game\n.*> screen\nscreen 640x1136\n.*text +game_start_text .*\"Game Start\"", output);
			// A value it can't read gets the usage and the script goes on; the menu is laid out as a start at 768x1024 lays it.
			Assert.Matches("(?s)> key Space\n> resize 768 1024\n> wait 0.5\n> screen\nscreen 768x1024\n.*text +game_start_text +644,557 ", output);
		}
	}
}
