/*
 * Keeps one shared static table from short command ids to message types. Registering an id again
 * replaces its type, and an unregistered id gives null.
 */
using System;
using System.Collections.Generic;

public class PbMapping
{
    public PbMapping()
    {
    }
    static Dictionary<short, Type> dicPbMap = new Dictionary<short, Type>();

    public static Type getPbType(short cmd)
    {
        Type tp = null;
        if (dicPbMap.TryGetValue(cmd, out tp))
        {
            return tp;
        }
        return null;
    }

    //assign a cmd to a Type
    public static void registPbMap(short id, Type type)
    {
        dicPbMap[id] = type;
    }
}
