using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Game-wide events. A listener is an object and the name of one of its methods; firing an event
/// calls that method with the fired arguments in order (missing ones get their default, extra ones
/// are dropped).
/// </summary>
public class GameEventManager
{
    public const string NetWorkConnected = "NetWorkConnected";
    public const string NetWorkDisConnected = "NetWorkDisConnected";
    public const string NetworkConnectFailed = "NetworkConnectFailed";
    public const string NetNotReachable = "NetNotReachable";
    public const string LoginSuccess = "LoginSuccess";
    public const string HeartBeatTimeOut = "HeartBeatTimeOut";

    private class Listener
    {
        public object Target;
        public MethodInfo Method;
    }

    private static readonly Dictionary<string, List<Listener>> _listeners = new Dictionary<string, List<Listener>>();

    /// <summary>
    /// Registering the same object and method twice keeps one listener.
    /// </summary>
    public static void registerIn(string evt, object target, string methodName)
    {
        MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (method == null)
        {
            Debug.LogError("GameEventManager: " + target.GetType().Name + " has no method " + methodName);
            return;
        }
        List<Listener> list;
        if (!_listeners.TryGetValue(evt, out list))
        {
            list = new List<Listener>();
            _listeners.Add(evt, list);
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Target == target && list[i].Method == method)
            {
                return;
            }
        }
        list.Add(new Listener { Target = target, Method = method });
    }

    /// <summary>
    /// A listener that throws is logged and the others are still called.
    /// </summary>
    public static void fireIn(string evt, params object[] args)
    {
        List<Listener> list;
        if (!_listeners.TryGetValue(evt, out list))
        {
            return;
        }
        Listener[] listeners = list.ToArray();
        for (int i = 0; i < listeners.Length; i++)
        {
            ParameterInfo[] ps = listeners[i].Method.GetParameters();
            object[] callArgs = new object[ps.Length];
            for (int j = 0; j < ps.Length; j++)
            {
                if (args != null && j < args.Length)
                {
                    callArgs[j] = args[j];
                }
                else if (ps[j].HasDefaultValue)
                {
                    callArgs[j] = ps[j].DefaultValue;
                }
                else if (ps[j].ParameterType.IsValueType)
                {
                    callArgs[j] = Activator.CreateInstance(ps[j].ParameterType);
                }
            }
            try
            {
                listeners[i].Method.Invoke(listeners[i].Target, callArgs);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
