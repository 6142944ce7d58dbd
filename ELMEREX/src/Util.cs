/*
 * Static helpers for Unity code: lowercase-hex MD5 digests of files, strings and byte arrays,
 * lookups and component edits on the Transform hierarchy, conversion of int, float or object
 * arrays into Vector3 values, and formatted logging. The largest part, IncUpdateData, merges one
 * protobuf-net message into another by reflection. It walks the public properties of the source,
 * copies a value only when its companion bool XxxSpecified property is true, and recurses into
 * nested IExtensible messages and lists of them. None of the methods keep state between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using ProtoBuf;

public class Util
{
    /// <summary>
    /// 计算文件的MD5值
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
    public static string md5file(string file)
    {
        try
        {
            // The file is opened with FileMode.Open, so a missing file fails. Any exception inside
            // the try is rethrown as a plain Exception whose message carries the original message
            // but not the original exception.
            FileStream fs = new FileStream(file, System.IO.FileMode.Open);
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(fs);
            fs.Close();

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                // Each of the 16 hash bytes becomes two lowercase hex digits, giving a
                // 32-character string; a byte of 10 becomes "0a".
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
        catch (Exception ex)
        {
            throw new Exception("md5file() fail, error:" + ex.Message);
        }
    }

    public static string md5String(string str)
    {
        System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        // The text is hashed as its UTF-8 bytes, so a non-ASCII character contributes two to four
        // bytes to the input.
        byte[] data = System.Text.Encoding.UTF8.GetBytes(str);

        byte[] md5Data = md5.ComputeHash(data);
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < md5Data.Length; i++)
        {
            sb.Append(md5Data[i].ToString("x2"));
        }
        return sb.ToString();
    }

    public static string md5Bytes(byte[] data)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        // Same digest and hex format as md5file, computed over bytes already in memory.
        byte[] retVal = md5.ComputeHash(data);
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < retVal.Length; i++)
        {
            sb.Append(retVal[i].ToString("x2"));
        }
        return sb.ToString();
    }

    public static bool isApplePlatform//return true for OSX or iOS
    {
        get
        {
            // True for the iOS player and for the macOS editor and player; every other platform
            // gives false.
            return (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer);
        }
    }

    /// <summary>
    /// 寻找子物体组件
    /// </summary>
    public static T Get<T>(GameObject go, string subnode) where T : UnityEngine.Component
    {
        if (go != null)
        {
            // Find takes a name or a slash-separated path relative to go, such as "Panel/Button".
            // A null go or a missing child yields null instead of an exception.
            Transform sub = go.transform.Find(subnode);
            if (sub != null) return sub.GetComponent<T>();
        }
        return null;
    }

    /// <summary>
    /// 寻找子物体组件
    /// </summary>
    public static T Get<T>(Transform go, string subnode) where T : UnityEngine.Component
    {
        if (go != null)
        {
            Transform sub = go.Find(subnode);
            if (sub != null) return sub.GetComponent<T>();
        }
        return null;
    }

    /// <summary>
    /// 寻找子物体组件
    /// </summary>
    public static T Get<T>(Component go, string subnode) where T : UnityEngine.Component
    {
        // This overload checks nothing: a null go, or a child that Find cannot locate, raises
        // NullReferenceException.
        return go.transform.Find(subnode).GetComponent<T>();
    }

    /// <summary>
    /// 添加组件
    /// </summary>
    public static T Add<T>(GameObject go) where T : UnityEngine.Component
    {
        if (go != null)
        {
            // Every existing component of type T is destroyed before a new one is added, so the
            // caller gets a fresh component with default values. Destroy takes effect at the end
            // of the frame, so until then GetComponent can still return the old ones.
            T[] ts = go.GetComponents<T>();
            for (int i = 0; i < ts.Length; i++)
            {
                if (ts[i] != null) GameObject.Destroy(ts[i]);
            }
            return go.gameObject.AddComponent<T>();
        }
        return null;
    }

    /// <summary>
    /// 添加组件
    /// </summary>
    public static T Add<T>(Transform go) where T : UnityEngine.Component
    {
        return Add<T>(go.gameObject);
    }

    /// <summary>
    /// 查找子对象
    /// </summary>
    public static GameObject Child(GameObject go, string subnode)
    {
        // go must not be null, because its transform is read before any check.
        return Child(go.transform, subnode);
    }

    /// <summary>
    /// 查找子对象
    /// </summary>
    public static GameObject Child(Transform go, string subnode)
    {
        Transform tran = go.Find(subnode);
        if (tran == null) return null;
        return tran.gameObject;
    }

    /// <summary>
    /// 查找同级对象
    /// </summary>
    public static GameObject Peer(GameObject go, string subnode)
    {
        return Peer(go.transform, subnode);
    }

    /// <summary>
    /// 查找同级对象（go自己必须不为null）
    /// </summary>
    public static GameObject Peer(Transform go, string subnode)
    {
        // The search runs under the parent, so go must have a parent: a root object makes
        // go.parent null and the call throws. go itself matches if its name equals subnode.
        Transform tran = go.parent.Find(subnode);
        if (tran == null) return null;
        return tran.gameObject;
    }

    /// <summary>
    /// 清除所有孩子
    /// </summary>
    public static void ClearChild(Transform go)
    {
        if (go == null) return;
        // Children are visited from the last index down to zero, so every index stays valid
        // whether or not removal takes effect at once.
        for (int i = go.childCount - 1; i >= 0; i--)
        {
            GameObject.Destroy(go.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 用c#反射机制 添加组件
    /// </summary>
    public static UnityEngine.Component AddComponent(GameObject go, string assembly, string classname)
    {
        Assembly asm = Assembly.Load(assembly);
        // The type name is built as assembly + "." + classname, so the class must sit in a
        // namespace named exactly like the assembly. For example, assembly "Game" and classname
        // "Hero" look up "Game.Hero".
        Type type = asm.GetType(assembly + "." + classname);
        return go.AddComponent(type);
    }

    /// <summary>
    /// 添加依赖组件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="go"></param>
    /// <returns></returns>
    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        // Returns the first existing T on go if there is one, so repeated calls never add a second
        // copy.
        T t = go.GetComponent<T>();
        if (t != null)
        {
            return t;
        }
        else
        {
            return go.AddComponent<T>();
        }
    }

    /// <summary>
    /// 获得当前对象路径
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static string GetHierachy(GameObject obj, int depth = 0)
    {
        if (obj == null)
        {
            return string.Empty;
        }

        string path = obj.name;

        // Walks up to the scene root, prefixing each parent's name, so a Button under Panel under
        // Canvas gives "Canvas/Panel/Button".
        while (obj.transform.parent != null)
        {
            obj = obj.transform.parent.gameObject;
            path = obj.name + "/" + path;
        }

        if (depth == 0)
        {
            return path;
        }

        // A positive depth keeps only the last depth segments. With "Canvas/Panel/Button" and
        // depth 2, the loop starts at index 1 and returns "Panel/Button". A depth larger than the
        // segment count returns the full path, and a negative depth starts past the end and
        // returns an empty string.
        string[] arr = path.Split('/');
        if (arr.Length - depth < 0)
        {
            return path;
        }

        string ret = string.Empty;
        for (int i = arr.Length - depth; i < arr.Length; ++i)
        {
            ret += arr[i];
            if (i != arr.Length - 1)
            {
                ret += "/";
            }
        }
        path = ret;

        return path;
    }

    public static void PlayVideo(string path)
    {
        Handheld.PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
    }

    /// <summary>
    /// 获取某个对象属性的值
    /// </summary>
    /// <param name="feildName"></param>
    /// <param name="o"></param>
    /// <returns></returns>
    public static object GetFeildByName(string feildName, object o)
    {
        object value = null;

        if (null == o)
        {
            return value;
        }

        // Looks up a public property, not a field. A name with no matching property leaves pi
        // null, and GetValue then throws NullReferenceException.
        PropertyInfo pi = o.GetType().GetProperty(feildName);
        value = pi.GetValue(o, null);
        return value;
    }

    public static string GetQualityColor(int q)
    {
        // Each entry is a rich-text format string with a {0} placeholder for string.Format. A q
        // from 1 to 5 selects colors[q - 1], so q = 3 gives the third entry; any other q,
        // including 0, gives the white fallback.
        string[] colors = { "<color=#e5e4e4>{0}</color>", "<color=#4fff4c>{0}</color>", "<color=#0d9efb>{0}</color>", "<color=#f44cff>{0}</color>", "<color=#ffdb4c>{0}</color>" };
        if (q >= 1 && q <= colors.Length)
        {
            return colors[q - 1];
        }
        return "<color=#ffffff>{0}</color>";
    }

    /// <summary>
    /// 设置层级
    /// </summary>
    /// <param name="go"></param>
    /// <param name="layer"></param>
    public static void SetLayer(GameObject go, int layer)
    {
        // Sets the layer on go and then recursively on every descendant, depth first.
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0, imax = t.childCount; i < imax; ++i)
        {
            Transform child = t.GetChild(i);
            SetLayer(child.gameObject, layer);
        }
    }

    //数组转Vector3
    public static Vector3 Array2Vector3(int[] arr)
    {
        // Only arrays of exactly three elements convert; any other length, including empty, gives
        // Vector3.zero.
        if (arr.Length != 3)
        {
            return Vector3.zero;
        }
        return new Vector3(arr[0], arr[1], arr[2]);
    }
    // 数组转Vector3
    public static Vector3 Array2Vector3(object[] arr)
    {
        if (arr.Length != 3)
        {
            return Vector3.zero;
        }
        // Convert.ToSingle accepts boxed numbers and numeric strings, so 1, 2.5f or "3" all work;
        // a value it cannot convert throws.
        return new Vector3(Convert.ToSingle(arr[0]), Convert.ToSingle(arr[1]), Convert.ToSingle(arr[2]));
    }
    //数组转Vector3
    public static Vector3 Array2Vector3(float[] arr)
    {
        if (arr.Length != 3)
        {
            return Vector3.zero;
        }
        return new Vector3(arr[0], arr[1], arr[2]);
    }

    //数组转Vector3
    public static Vector3[] Array2Vector3Ex(float[] arr)
    {
        // Fewer than three values gives a one-element array holding Vector3.zero rather than an
        // empty array.
        if (arr.Length < 3)
        {
            return new Vector3[1] { Vector3.zero };
        }
        Vector3[] pList = new Vector3[arr.Length / 3];
        int idx = 0;
        // Consecutive triples become vectors: six values a0..a5 give (a0, a1, a2) and (a3, a4,
        // a5).
        for(int i = 0; i < arr.Length; i += 3)
        {
            pList[idx] = new Vector3(arr[i], arr[i+1], arr[i+2]);
            idx++;
        }
        return pList;
    }

    public static Vector3[] Array2Vector3Ex(int[] arr)
    {
        if (arr.Length < 3)
        {
            return new Vector3[1] { Vector3.zero };
        }
        // Same grouping as the float overload, with each int widened to float.
        Vector3[] pList = new Vector3[arr.Length / 3];
        int idx = 0;
        for (int i = 0; i < arr.Length; i += 3)
        {
            pList[idx] = new Vector3(arr[i], arr[i + 1], arr[i + 2]);
            idx++;
        }
        return pList;
    }

    /// <summary>
    /// Merges Source into Desc property by property, using the public properties of Source's
    /// runtime type. Desc is passed by ref so that a null Desc can be replaced by the Source
    /// reference itself, not a copy. Recursive callers write that reference back with SetValue;
    /// otherwise the replacement stays local.
    /// </summary>
    private static void IncUpdateDataType(ref object Desc, ref object Source, bool _listCover = false)
    {
        if (Source == null) { return; }
        if (Desc == null)
        {
            Desc = Source;
            return;
        }
        Type sourceType = Source.GetType();
        PropertyInfo[] piz = sourceType.GetProperties();
        foreach (PropertyInfo pi in piz)
        {
            // Bool properties whose name contains "Specified" are presence flags read further
            // down, not data, so they are never copied.
            if (pi.Name.Contains("Specified") && pi.PropertyType == typeof(bool))
            {
                continue;
            } //不处理自动属性 
            // Nested message properties are merged recursively whatever their Specified flag. A
            // null destination receives the source object itself, and a null source leaves the
            // destination as it was; the result is then written back.
            if (typeof(ProtoBuf.IExtensible).IsAssignableFrom(pi.PropertyType))
            {
                // 如果是引用对象类型，深入update
                object src1 = pi.GetValue(Source, null);
                object src = pi.GetValue(Desc, null);
                IncUpdateDataType(ref src, ref src1, false);
                pi.SetValue(Desc, src, null);
            }

            else
            {
                // Looks up the companion flag, e.g. Hp pairs with HpSpecified; the result is null
                // when the message has none.
                PropertyInfo spi = sourceType.GetProperty(pi.Name + "Specified");
                // With _listCover, every List<T> property is replaced whole and its Specified flag
                // is ignored. A writable property takes the source list reference; a read-only one
                // is cleared and refilled with the source items, added as they are and not cloned.
                if (_listCover && pi.PropertyType.IsGenericType && pi.PropertyType.GetGenericTypeDefinition() == typeof(List<>)) //List需要完全替换
                {
                    if (pi.CanWrite)
                    {
                        object src1 = pi.GetValue(Source, null);
                        pi.SetValue(Desc, src1, null);
                    }
                    else
                    {
                        object src = pi.GetValue(Source, null);

                        object desc = pi.GetValue(Desc, null);
                        Type descType = desc.GetType();
                        MethodInfo clearDesc = descType.GetMethod("Clear");
                        MethodInfo addDesc = descType.GetMethod("Add");
                        clearDesc.Invoke(desc, null);
                        // 考虑泛型
                        PropertyInfo gpi = descType.GetProperty("Item");
                        // Count and the Item indexer come from the destination list's type but are
                        // applied to the source list, so both must be the same List<T> type.
                        int ncOunt = (int)descType.GetProperty("Count").GetValue(src, null);
                        for (int i = 0; i < ncOunt; i++)
                        {
                            //考虑泛型
                            object itemValue = gpi.GetValue(src, new object[] { i });
                            addDesc.Invoke(desc, new object[] { itemValue });
                        }
                    }
                }
                else  //List元素增量增加
                {
                    // Outside the list-cover case, a property needs a companion XxxSpecified flag
                    // set to true. Properties with no flag, including list properties that have
                    // none, are left untouched.
                    if (spi == null)
                    {
                        continue;
                    } //不处理自动属性 
                    bool spv = (bool)spi.GetValue(Source, null);
                    if (!spv)
                    {
                        continue;
                    } //忽略Specified为false的赋值 
                    if (pi.PropertyType.IsGenericType)
                    {
                        if (pi.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                        {
                            // 可空类型 
                            if (pi.CanWrite) // 可写
                            {
                                object src = pi.GetValue(Source, null);
                                pi.SetValue(Desc, src, null);
                            }
                        }
                        else if (pi.PropertyType.GetGenericTypeDefinition() == typeof(List<>))
                        {
                            // 容器 
                            Type itemType = pi.PropertyType.GetGenericArguments()[0];
                            // For lists of messages, a writable property takes the source list
                            // reference, while a read-only one is merged index by index.
                            if (typeof(ProtoBuf.IExtensible).IsAssignableFrom(itemType))
                            {
                                // 如果是引用对象类型 

                                object src = pi.GetValue(Source, null);
                                object desc = pi.GetValue(Desc, null);

                                if (pi.CanWrite)
                                {
                                    pi.SetValue(Desc, src, null);
                                }
                                else
                                {
                                    Type listType = src.GetType();
                                    //考虑泛型
                                    PropertyInfo gpi = listType.GetProperty("Item");
                                    // The element count comes from src. If desc holds fewer items,
                                    // the remaining src items are appended. Extra items in desc are kept.
                                    int ncOunt = (int)listType.GetProperty("Count").GetValue(src, null);
                                    int nDescCount = (int)listType.GetProperty("Count").GetValue(desc, null);
                                    for (int i = 0; i < ncOunt; i++)
                                    {
                                        // 考虑泛型 
                                        object itemSrc = gpi.GetValue(src, new object[] { i });
                                        // Example: desc holds 2 items and src holds 3, so items 0
                                        // and 1 are merged recursively and item 2 is appended.
                                        if (i >= nDescCount)
                                        {
                                            listType.GetMethod("Add").Invoke(desc, new object[] { itemSrc });
                                            continue;
                                        }
                                        object itemDesc = gpi.GetValue(desc, new object[] { i });
                                        IncUpdateDataType(ref itemDesc, ref itemSrc, false);
                                        // The merged item is stored back through the indexer
                                        // because the recursion replaces a null destination item
                                        // with the source item.
                                        gpi.SetValue(desc, itemDesc, new object[] { i });
                                    }
                                }
                            }
                            else
                            {
                                // Lists of plain values are replaced only when the property has a
                                // setter; a read-only list keeps its old contents.
                                if (pi.CanWrite)
                                {
                                    object src = pi.GetValue(Source, null);
                                    pi.SetValue(Desc, src, null);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any other property, such as an int, string or enum, is copied when it
                        // has a setter.
                        if (pi.CanWrite)
                        {
                            object src = pi.GetValue(Source, null);
                            pi.SetValue(Desc, src, null);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 属性增量更新
    /// 如果Desc中的属性为null，则用Source中的属性赋值
    /// 如果Desc中的属性不为null，
    ///       如果是组合类型
    ///       如果是容器类型，
    ///       否则不处理
    /// 务必调用此方法前修改Specified
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="Desc"></param>
    /// <param name="Source"></param>
    /// <param name="_listCover"></param>
    public static void IncUpdateData<T>(T Desc, T Source, bool _listCover = false) where T : class, ProtoBuf.IExtensible
    {
        // The arguments are copied into object locals because ref needs variables of type object.
        // If Desc is null, the replacement made inside stays in the local, and the caller's
        // reference is unchanged.
        object src = Source, desc = Desc;
        IncUpdateDataType(ref desc, ref src, _listCover);
    }

    public static void LogError(string format, params object[] args)
    {
        // The message goes through string.Format, so literal braces in format must be doubled, and
        // a placeholder with no matching argument throws FormatException.
        Debug.LogError(string.Format(format, args));
    }

    public static void LogWarning(string format, params object[] args)
    {
        // Same formatting rules as LogError, logged as a warning.
        Debug.LogWarning(string.Format(format, args));
    }
} 
