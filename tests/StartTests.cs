/*
 * Runs the example program twice as child processes against one local server and a shared data
 * folder. The first run's log lines and files are checked, then the save is edited so the second
 * run can show it loaded that save instead of starting a new login.
 */
using System;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

// The start: the example boots the first scene against the stand-in server, in a process of its own (quitting ends the game's singletons).
public class StartTests
{
	static string Boot(string dataPath, GameServer.Server server)
	{
		var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Solitaire.Example.dll") + " 7")
		{
			RedirectStandardOutput = true,
			RedirectStandardError = true,
		};
		info.Environment["UNITY_PERSISTENT_DATA_PATH"] = dataPath;
		info.Environment["SOLITAIRE_SERVER"] = server.Url;
		info.Environment["SOLITAIRE_PATCH_URL"] = server.Url + "patch/gallery.zip";
		using (var process = Process.Start(info))
		{
			// Standard error is read asynchronously while standard output is read to the end, so
			// neither pipe can fill up and stall the child.
			var errors = process.StandardError.ReadToEndAsync();
			var output = process.StandardOutput.ReadToEnd();
			// Allows the run 60 seconds and requires a zero exit code.
			Assert.True(process.WaitForExit(60000));
			Assert.Equal(0, process.ExitCode);
			return output + errors.Result;
		}
	}

	[Fact]
	public void TheFirstSceneBootsTheGame_AndTheNextRunLoadsItsSave()
	{
		var dataPath = Path.Combine(Path.GetTempPath(), "solitaire-start-tests", Guid.NewGuid().ToString("N"));
		using (var server = GameServer.Server.Start("http://127.0.0.1:0"))
		{
			var first = Boot(dataPath, server);
			Assert.Contains("DealDB load", first);
			Assert.Contains("AchievementDB loaded", first);
			Assert.DoesNotContain("Error", first);
			Assert.Contains("IAP initialized", first);
			Assert.Contains("login done: new", first);
			Assert.Contains("update success", first);
			Assert.Contains("GalleryPatch done", first);
			Assert.Contains("scene: InGame, coins: 100, latest version: " + GameServer.Server.DefaultLatestVersion, first);
			Assert.Contains("save written: True", first);
			Assert.True(Directory.GetFiles(Path.Combine(dataPath, "Gallery", "imgs")).Length > 0);

			var save = JObject.Parse(File.ReadAllText(Path.Combine(dataPath, "User", "save.dat")));
			// The first run logged 100 coins, so seeing 250 in the second run shows the edited
			// save was read.
			save["Wallet"]["Money"] = 250;
			File.WriteAllText(Path.Combine(dataPath, "User", "save.dat"), save.ToString());

			var second = Boot(dataPath, server);
			Assert.DoesNotContain("login done: new", second);
			Assert.Contains("coins: 250", second);
		}
	}
}
