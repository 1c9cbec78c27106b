/*
 * Tests the game's device side: leaving and returning to the game, and the sounds its buttons
 * play. Leaving writes a reminder to notifications.txt in the run's data folder as one
 * tab-separated line, and coming back empties that file. The second test counts exact lines in the
 * captured output, where sounds appear as "[audio] name" lines and opened pages as OpenURL lines.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class DeviceTests
{
    [Fact]
    public void LeavingTheGameSchedulesOneNotificationAndComingBackClearsIt()
    {
        GameRun.Fresh(typeof(DeviceTests), nameof(PauseAndResume));
    }

    static void PauseAndResume()
    {
        using (GameRun run = new GameRun()) {
            run.StartNamed();
            string file = Path.Combine(run.dataPath, "notifications.txt");
            run.Run("pause");
            // The file must hold exactly one line. Its fields are an id, a due time, a title and a
            // message.
            string[] fields = File.ReadAllLines(file).Single().Split('\t');
            Assert.Equal(new[] { "1", "思春期ウサギ", "モッフンがさみしがってるブイ" }, new[] { fields[0], fields[2], fields[3] });
            DateTime due = DateTime.ParseExact(fields[1], "yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
            // The due time must be between 23.9 and 24 hours from now.
            Assert.InRange((due - DateTime.Now).TotalHours, 23.9, 24);

            run.Run("resume");
            Assert.Empty(File.ReadAllLines(file));

            // After pausing twice in a row, the file holds one line, not two.
            run.Run("pause", "resume", "pause", "pause");
            Assert.Single(File.ReadAllLines(file));
            Assert.Equal("", run.Errors);
        }
    }

    [Fact]
    public void ThePrivacyLinkOpensAndEveryButtonSoundsWhileTheBgmPlaysOnce()
    {
        GameRun.Fresh(typeof(DeviceTests), nameof(LinkAndSounds));
    }

    /// <summary>
    /// Counts whole output lines equal to line. The text is escaped and the pattern is anchored per
    /// line, so longer lines that contain it are not counted.
    /// </summary>
    static int Count(GameRun run, string line) { return Regex.Matches(run.Output, "^" + Regex.Escape(line) + "$", RegexOptions.Multiline).Count; }

    static void LinkAndSounds()
    {
        using (GameRun run = new GameRun()) {
            run.Run("click GameSceneManager.OnClickPrivacyPolicyButton");
            // The privacy button plays button_se, and the last output line opens the policy page.
            // Carriage returns are stripped first so the check does not depend on line endings.
            // The title screen stays up.
            Assert.EndsWith("[audio] button_se\nOpenURL http://www.broadcaster.example/privacy/\n", run.Output.Replace("\r", ""));
            Assert.Contains("titleScreen", run.Screen());

            // Named (one press), then a photo and back to the game scene (two more presses).
            run.StartNamed();
            run.Run("click GameSceneManager.OnShareButtonClicked", "wait 1.5");
            Assert.StartsWith("scene 5_share_normal", run.Screen());
            run.Run("click ShareNormalSceneManager.OnClickCloseButton", "wait 1");
            Assert.StartsWith("scene 3_game", run.Screen());
            // The 1946 track starts once across title, game, photo and game again. button_se plays
            // four times: privacy, name OK, share and close. button26 plays only for the title
            // touch.
            Assert.Equal(1, Count(run, "[audio] 1946"));
            Assert.Equal(4, Count(run, "[audio] button_se"));
            Assert.Equal(1, Count(run, "[audio] button26"));
            Assert.Equal("", run.Errors);
        }
    }
}
