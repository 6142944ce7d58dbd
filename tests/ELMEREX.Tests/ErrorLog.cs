// What the tests that go through the screens read of the game's log.
using System;
using System.IO;

namespace ELMEREX.Tests
{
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
