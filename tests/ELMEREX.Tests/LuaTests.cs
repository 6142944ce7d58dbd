// Job: Lua code reaching the game's C# classes through xLua (the Tutorial samples).
using System;
using System.IO;
using System.Linq;
using XLua;
using Xunit;

namespace ELMEREX.Tests
{
    public class LuaTests
    {
        [Fact]
        public void LuaMakesAndCallsTheTutorialClasses()
        {
            const string chunk = @"
                local d = CS.Tutorial.DerivedClass()
                d.BMF, d.DMF = 1, 2
                d:BMFunc()
                CS.Tutorial.BaseClass.BSF = 3
                CS.Tutorial.BaseClass.BSFunc()
                local data, baseData = d:GetSomeData(), d:GetSomeBaseData()
                d:GenericMethodOfString()
                local p = CS.Tutorial.PrivateOverrideClass()
                p:TestFunc(1)
                p:TestFunc('s')
                p:TestFunc3(4)
                p:TestFunc2('t')
                return data, baseData";
            string[] said =
            {
                "Derived Member Func, BMF = 1", "Derived Static Func, BSF = 3", "GetSomeData ret = 2", "GetSomeBaseData ret = 1",
                "GenericMethod<System.String>", "TestFunc(int i), i = 1", "TestFunc(string i), i = s",
                "TestFunc(int i), i = 4", "TestFunc(string i), i = t",
            };
            // Debug.Log writes to stdout; other tests running meanwhile may add lines of their own.
            TextWriter stdout = Console.Out;
            var log = new StringWriter();
            // Synchronized wraps the writer so lines written from other threads during the run
            // cannot garble it.
            Console.SetOut(TextWriter.Synchronized(log));
            object[] returned;
            try
            {
                // The LuaEnv is disposed as soon as the chunk returns, and its return values are
                // kept.
                using (var env = new LuaEnv()) returned = env.DoString(chunk);
            }
            finally
            {
                // Restoring in finally keeps a failing chunk from leaving stdout redirected for
                // the tests that follow.
                Console.SetOut(stdout);
            }
            // GetSomeData returns DMF (2) and GetSomeBaseData returns BMF (1); the assert expects
            // both as doubles.
            Assert.Equal(new object[] { 2.0, 1.0 }, returned);
            // Only log lines found in said are kept, in their logged order, so extra lines from
            // elsewhere are ignored, but a missing, duplicated or reordered expected line fails.
            Assert.Equal(said, log.ToString().Split(Environment.NewLine).Where(said.Contains));
            Assert.DoesNotContain("UnityScriptLoader", log.ToString());
        }
    }
}
