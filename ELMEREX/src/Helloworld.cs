/*
 * Creates a Lua environment at start, runs one line that logs through UnityEngine.Debug, and
 * disposes it.
 */
using UnityEngine;
using XLua;

public class Helloworld:MonoBehaviour {

    void Start ()
    {
        LuaEnv luaenv = new LuaEnv();
        luaenv.DoString("CS.UnityEngine.Debug.Log('hello world')");
        luaenv.Dispose();
    }

	void Update ()
    {
	
	}
}
