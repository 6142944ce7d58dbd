/*
 * Extends BaseClass for Lua callers with a DMF property and a generic method that logs its type
 * argument.
 */
using UnityEngine;
using XLua;

namespace Tutorial
{
    [LuaCallCSharp(XLua.GenFlag.No)]
    public class DerivedClass : BaseClass
    {
        public int DMF { get; set; }

        public void GenericMethod<T>()
        {
            Debug.Log("GenericMethod<" + typeof(T) + ">");
        }
    }
}
