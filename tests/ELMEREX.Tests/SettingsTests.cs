// Job: settings saved and loaded.
using System;
using System.IO;
using Xunit;

namespace ELMEREX.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsSavedOnCloseAreLoadedAtTheNextLaunch()
        {
            string folder = Path.Combine(Path.GetTempPath(), "elmerex-settings-" + Guid.NewGuid().ToString("N"));
            try
            {
                using (GameBoot boot = new GameBoot(null, null, folder).LogIn())
                {
                    Assert.True(Data.Setting._bgmEnabled);
                    // What the setting window's toggles change, then its close button saves.
                    SoundMgr.Instance.EnableBGM = false;
                    Data.Setting._soundFxEnabled = false;
                    Data.Setting.EnableVibrate = true;
                    Data.Setting.DefaultRSolution = false;
                    Data.Setting.RSolution1 = true;
                    Data.SaveGameSetting();
                }
                using (GameBoot boot = new GameBoot(null, null, folder))
                {
                    boot.RunUntil(() => GameBoot.ViewMade("login", "login"), "the next launch");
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
