// Helpers of the tests that go through the lobby's screens.
using System;
using System.IO;
using UnityEngine;

namespace ELMEREX.Tests
{
    public static class ScreenJobs
    {
        /// <summary>
        /// A tap on an object of the lobby's scene: the scene is not drawn, so no ray finds it; its
        /// SceneObjectClick runs what the tap would.
        /// </summary>
        public static void TapScene(GameBoot boot, Transform sceneObject)
        {
            sceneObject.GetComponent<SceneObjectClick>().OnClick(sceneObject.gameObject);
            boot.RunFor(0.2);
        }

        /// <summary>A tap on the object at that path under the lobby scene's MainScene.</summary>
        public static void TapScene(GameBoot boot, string path)
        {
            TapScene(boot, MainScene.Instance.transform.Find(path));
        }
    }

    /// <summary>What the game logs as errors (exceptions among them) from its creation to its Dispose.</summary>
    public sealed class ErrorLog : IDisposable
    {
        private readonly TextWriter mShown = Console.Error;
        private readonly StringWriter mText = new StringWriter();

        public ErrorLog()
        {
            Console.SetError(mText);
        }

        public string Text
        {
            get { return mText.ToString(); }
        }

        public void Dispose()
        {
            Console.SetError(mShown);
            mShown.Write(Text);
        }
    }
}
