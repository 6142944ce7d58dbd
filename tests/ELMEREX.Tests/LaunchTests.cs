// Jobs: launch, version check and resource update; log in and enter the game; tutorial; dungeon; resume a fight.
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using GameServer;
using UnityEngine;
using Xunit;

namespace ELMEREX.Tests
{
    /// <summary>
    /// Each test boots the game against its own server through GameBoot, drives it by taps and
    /// reads the texts and views it reaches.
    /// </summary>
    public class LaunchTests
    {
        [Fact]
        public void NewerServerResourcesAreDownloadedBeforeLogin()
        {
            // On this platform the game updates its own StreamingAssets, so it runs on a copy.
            string temp = Path.Combine(Path.GetTempPath(), "elmerex-update-" + System.Guid.NewGuid().ToString("N"));
            // The game writes its updates into its Assets tree, so assets gets a full copy of the
            // repo's tree. cdn is the directory the server is given as AssetsDir to serve
            // resources from.
            string assets = Path.Combine(temp, "Assets"), cdn = Path.Combine(temp, "cdn");
            string source = Path.Combine(GameBoot.RepoDir, "ELMEREX", "Assets");
            // Every file is copied under its path relative to source, so the copy keeps the repo's
            // layout.
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(assets, Path.GetRelativePath(source, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            Directory.CreateDirectory(Path.Combine(cdn, "extra"));
            byte[] news = System.Text.Encoding.UTF8.GetBytes("news of 1.0.1");
            File.WriteAllBytes(Path.Combine(cdn, "extra", "news.txt"), news);
            // TrimEnd drops the shipped list's trailing newline, so the appended entry starts
            // directly on the next line with no blank line between.
            string shipped = File.ReadAllText(Path.Combine(GameBoot.RepoDir, "ELMEREX", "Assets", "StreamingAssets", "files.txt")).TrimEnd();
            // Each entry reads path|md5|length. The md5 is lowercase hex, two digits per byte, and
            // "news of 1.0.1" is 13 UTF-8 bytes, so the entry ends in "|13".
            string md5 = string.Concat(MD5.HashData(news).Select(b => b.ToString("x2")));
            File.WriteAllText(Path.Combine(cdn, "files.txt"), shipped + "\nextra/news.txt|" + md5 + "|" + news.Length + "\n");
            // The first line, 1.0.1, is what the last assert expects to find in the updated data
            // path's version.txt.
            File.WriteAllText(Path.Combine(cdn, "version.txt"), "1.0.1\n1.0.0\n");
            try
            {
                // The second argument is the folder the game treats as its Assets. The boot is
                // disposed before the finally block deletes temp.
                using (GameBoot boot = new GameBoot(new ServerOptions { AssetsDir = cdn }, assets))
                {
                    // The file list can't be had at first: the dialog's confirm asks for it again.
                    string reachable = System.Environment.GetEnvironmentVariable("UNITY_URL_MAP");
                    // The original map is saved first. A mapping of the server's /cdn/ prefix to
                    // loopback port 1, where the test expects no answer, is put ahead of it, so
                    // the first file-list request fails and the dialog opens.
                    System.Environment.SetEnvironmentVariable("UNITY_URL_MAP", "http://127.0.0.1:" + boot.Server.HttpPort + "/cdn/=http://127.0.0.1:1/;" + reachable);
                    Assert.Equal("Connection failed", boot.TextOn("DialogText"));
                    // The map is restored before the confirm tap, which lets the retried request
                    // reach the server.
                    System.Environment.SetEnvironmentVariable("UNITY_URL_MAP", reachable);
                    boot.Click("DialogConfirmBt1");
                    boot.RunUntil(() => GameBoot.ViewMade("login", "login"), "the login view after the update");
                    // DataPath must lie under the temp copy, so the reads below check the updated
                    // files and not the repo's.
                    Assert.StartsWith(assets, PathUtil.DataPath);
                    Assert.Equal("news of 1.0.1", File.ReadAllText(PathUtil.DataPath + "extra/news.txt"));
                    Assert.Equal("1.0.1", File.ReadAllLines(PathUtil.DataPath + "version.txt")[0]);
                    // Contains rather than Equal, because the shipped entries come before the new
                    // one.
                    Assert.Contains("extra/news.txt|" + md5, File.ReadAllText(PathUtil.DataPath + "files.txt"));
                }
            }
            finally
            {
                // The recursive delete runs even when an assert fails, and it removes both the
                // copy and the served directory.
                Directory.Delete(temp, true);
            }
        }

        [Fact]
        public void WithoutTheVersionServerTheDialogTriesAgain()
        {
            using (GameBoot boot = new GameBoot())
            {
                string reachable = System.Environment.GetEnvironmentVariable("UNITY_URL_MAP");
                // The version server's address is mapped to loopback port 1, so the version check
                // fails and the dialog shows its text.
                System.Environment.SetEnvironmentVariable("UNITY_URL_MAP", "https://dev.game.example:5555=http://127.0.0.1:1");
                Assert.Equal("Could not check the version", boot.TextOn("DialogText"));
                System.Environment.SetEnvironmentVariable("UNITY_URL_MAP", reachable);
                // The map was restored just before this tap, so the retry succeeds and login
                // opens.
                boot.Click("DialogConfirmBt1");
                boot.RunUntil(() => GameBoot.ViewMade("login", "login"), "the login screen after trying again");
                Assert.Null(UnityEngine.EventSystems.TouchScreen.Find("DialogText"));
            }
        }

        [Fact]
        public void LoginReceivesTheProfileAndEntersTheGame()
        {
            using (ErrorLog log = new ErrorLog())
            using (GameBoot boot = new GameBoot())
            {
                // After login, the client's user model, the saved user_id preference, the guide
                // component and the closed login view are each checked against the server-side
                // account.
                boot.LogIn("hero1");
                UserModel user = GameBoot.P<UserPresent>("user").GetModel();
                Assert.Equal(boot.User.Info.nickname, user.GetUserName());
                Assert.Equal(boot.User.Id, PlayerPrefs.GetInt("user_id"));
                Assert.NotNull(GameManager.Instance.GetComponent<GuideManager>());
                Assert.False(PresenterMgr.Instance.IsViewOpened("login"));
                // Any "Exception" in the collected log fails the test even when the flow itself
                // succeeded.
                Assert.DoesNotContain("Exception", log.Text);
            }
        }
    }
}
