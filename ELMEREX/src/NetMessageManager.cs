/*
 * Maps message ids to handler methods that are found by reflection on a given object, so they can
 * be looked up by id later. Registering also records the handler's first parameter type for that
 * id in PbMapping.
 */
using UnityEngine;
using System.Net.Sockets;
using System.Reflection;
using System.Collections.Generic;
using TinyNet;

/// <summary>
/// 相应Client 收发的消息
/// class NetMessage 保存一个收发的消息的数据
/// </summary>
public class NetMessageManager
{
    public static Dictionary<short, NetMessage> allMessages = new Dictionary<short, NetMessage>();

    /// <summary>
    /// obj.GetType().GetMethod(name,BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.Instance);
    /// </summary>
    /// <param name="id"></param>
    /// <param name="name"></param>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static bool registMessage(short id, string name, object obj)
    {
        // Searches both public and non-public instance methods by name; an overloaded name makes
        // GetMethod throw AmbiguousMatchException.
        MethodInfo m = obj.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        if (m == null)
            return false;

        NetMessage message = new NetMessage(id, name, m, obj);
        // Uses the indexer, so registering the same id again replaces the earlier handler.
        allMessages[id] = message;
        ParameterInfo[] pis = m.GetParameters();
        if(pis.Length > 0)
             PbMapping.registPbMap(id, pis[0].ParameterType);
        return true;
    }

    /// <summary>
    /// Returns null for an id that has not been registered.
    /// </summary>
    public static NetMessage getMessage(short id)
    {
        NetMessage msg = null;
        if (allMessages.TryGetValue(id, out msg))
            return allMessages[id];
        return null;
    }
}
