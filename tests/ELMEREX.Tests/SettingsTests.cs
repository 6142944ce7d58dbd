// Job: settings changed on their screen, saved and loaded.
using System;
using System.IO;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ELMEREX.Tests
{
    /// <summary>
    /// Checks that settings changed on their screen survive a restart. Both boots share one
    /// temporary persistent folder. The first logs in, opens the settings view and flips music,
    /// sound, vibrate and the cube solution, then closes the view. The second boot starts with no
    /// login and reads the saved values once the login view exists. The folder is removed
    /// afterwards, even if an assertion fails.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void SettingsSavedOnCloseAreLoadedAtTheNextLaunch()
        {
            string folder = Path.Combine(Path.GetTempPath(), "elmerex-settings-" + Guid.NewGuid().ToString("N"));
            try
            {
                using (ErrorLog log = new ErrorLog())
                using (GameBoot boot = new GameBoot(null, null, folder).LogIn().InLobby())
                {
                    Assert.True(Data.Setting._bgmEnabled);
                    // Nothing in the lobby opens it; the fight's SettingBt does so.
                    GameBoot.P<SettingPresent>("setting").OpenView("setting");
                    Assert.Null(TouchScreen.Find("SurrenderBt"));
                    boot.Click("Music");
                    Assert.NotNull(TouchScreen.Find("Music/off"));
                    boot.Click("Sound");
                    boot.Click("Vibrate");
                    boot.Click("Solution1");
                    // Solution1 and Solution0 exclude each other: choosing one turns the other
                    // off.
                    Assert.False(TouchScreen.Find("Solution0").GetComponent<Toggle>().isOn);
                    boot.Click("Help/2");
                    Assert.NotNull(TouchScreen.Find("HelpPages/Page2"));
                    Assert.Null(TouchScreen.Find("HelpPages/Page1"));
                    boot.Click("HelpPages/Close");
                    Assert.Null(TouchScreen.Find("HelpPages"));
                    // Closing the view is what saves the settings; the second boot depends on it.
                    boot.Click("CloseBt");
                    Assert.False(PresenterMgr.Instance.IsViewOpened("setting"));
                    Assert.DoesNotContain("Exception", log.Text);
                }
                using (GameBoot boot = new GameBoot(null, null, folder))
                {
                    boot.RunUntil(() => GameBoot.ViewMade("login", "login"), "the next launch");
                    // Each value below is the result of exactly one click: music off also gives
                    // volume 0 in the setting and the sound manager, and Solution1 clears
                    // DefaultRSolution.
                    Assert.False(Data.Setting._bgmEnabled);
                    Assert.Equal(0f, Data.Setting._bgmVolume);
                    Assert.False(Data.Setting._soundFxEnabled);
                    Assert.True(Data.Setting.EnableVibrate);
                    Assert.False(Data.Setting.DefaultRSolution);
                    Assert.True(Data.Setting.RSolution1);
                    Assert.Equal(0f, SoundMgr.Instance.BgmVolume);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
