// Job: the skill preview of the FireTest scene, played on its own as the Launcher's --scene FireTest.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ELMEREX.Tests
{
    /// <summary>
    /// Runs the FireTest scene twice on one temporary persistent path. In the first run it types
    /// skill id 1, saves it, taps face 8 and plays the skill. It then checks that the shell has
    /// moved closer to that face than the tower's fire position is. The second run checks that the
    /// saved id is back in the input field. Across both runs the error log must stay completely
    /// empty.
    /// </summary>
    public class SkillPreviewTests
    {
        [Fact]
        public void AnEnteredSkillPlaysOnTheTowerAndItsIdIsKeptForTheNextStart()
        {
            string data = Path.Combine(Path.GetTempPath(), "elmerex-test-" + Guid.NewGuid().ToString("N"));
            try
            {
                using (ErrorLog log = new ErrorLog())
                {
                    using (GameBoot boot = new GameBoot(persistentPath: data, scene: "FireTest"))
                    {
                        Started(boot);
                        boot.TypeText("inputId", "1");
                        boot.Click("SaveLastPlayId");
                        boot.Click("face_8");
                        // The tap sets the target only after some frames, so the test waits for
                        // targetId to become 8.
                        boot.RunUntil(() => FireType._instance.targetId == 8, "the tapped face as the target");
                        boot.Click("PlaySkill");
                        // The skill's attack flies the scene's shell from the tower to the tapped face.
                        Transform shell = FireType._instance.shell;
                        // A shell still at the origin counts as not yet launched.
                        boot.RunUntil(() => shell.position != Vector3.zero, "the skill's shell");
                        Vector3 face = GameObject.Find("face_8").transform.position;
                        Assert.True(Vector3.Distance(shell.position, face) < Vector3.Distance(FireType._instance.fireScrpit.FirePos, face));
                    }
                    using (GameBoot boot = new GameBoot(persistentPath: data, scene: "FireTest"))
                    {
                        Started(boot);
                        boot.Click("PlaySkill");
                        Assert.Equal("1", TouchScreen.Find("inputId").GetComponent<InputField>().text);
                    }
                    // Stricter than the other jobs: any logged error fails, not only exceptions.
                    Assert.Equal("", log.Text);
                }
            }
            finally
            {
                Directory.Delete(data, true);
            }
        }

        private static void Started(GameBoot boot)
        {
            // Both the engine instance and its tower must exist before inputs are typed or
            // clicked.
            boot.RunUntil(() => SkillEditorEngine._instance != null && SkillEditorEngine._instance.tower != null, "the scene's start");
        }
    }
}
