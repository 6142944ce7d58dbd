/*
 * Demo class exposed to Lua through xLua's LuaCallCSharp with GenFlag.No; it logs an instance
 * property and a static field that starts at 1.
 */
using UnityEngine;
using XLua;

namespace Tutorial
{
    [LuaCallCSharp(XLua.GenFlag.No)]
    public class BaseClass
    {
        public int BMF { get; set; }
        public static int BSF = 1;

        //静态函数
        public static void BSFunc()
        {
            Debug.Log("Derived Static Func, BSF = " + BSF);
        }

        //成员函数
        public void BMFunc()
        {
            Debug.Log("Derived Member Func, BMF = " + BMF);
        }
    }
}
