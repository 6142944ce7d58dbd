/*
 * Overload demo exposed to Lua through LuaCallCSharp. TestFunc and TestFunc2 each mix public and
 * private overloads, and each method only logs its argument.
 */
using UnityEngine;
using XLua;

namespace Tutorial
{
    [LuaCallCSharp(XLua.GenFlag.No)]
    public class PrivateOverrideClass
    {
        public void TestFunc(int i)
        {
            Debug.Log("TestFunc(int i), i = " + i);
        }
        public void TestFunc(string i)
        {
            Debug.Log("TestFunc(string i), i = " + i);
        }
        /// <summary>
        /// Being private, this overload cannot be called from outside the class, so an outside C#
        /// call with a double matches no public TestFunc overload.
        /// </summary>
        private void TestFunc(double i)
        {
            Debug.Log("TestFunc(double i), i = " + i);
        }

        public void TestFunc3(int i)
        {
            Debug.Log("TestFunc(int i), i = " + i);
        }
        public void TestFunc2(string i)
        {
            Debug.Log("TestFunc(string i), i = " + i);
        }
        private void TestFunc2(double i)
        {
            Debug.Log("TestFunc(double i), i = " + i);
        }
    }
}
