/*
 * Runs one xLua environment on a Unity object, ticking it every frame and loading scripts through
 * a custom loader. The loader tries each added search directory in order, joining it to the
 * required name, and passes the bytes through an optional decode delegate.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using XLua;

public class LuaManager : MonoBehaviour
{
    public delegate byte[] LuaDecode(byte[] fileContent);

    public static LuaManager Instance
    {
        get;
        private set;
    }

    private LuaEnv _luaEnv;
    private List<string> _searchDir; // lua搜索目录
    private LuaDecode _decode;

    void Awake()
    {
        // Set without any check, so the most recently awakened manager replaces any earlier one.
        Instance = this;
        init();
    }

    void Update()
    {
        if (_luaEnv != null)
            _luaEnv.Tick();
    }

    public void AddSearchDir(string dir)
    {
        if (_searchDir == null)
            _searchDir = new List<string>();
        _searchDir.Add(dir);
    }

    public void SetDecode(LuaDecode decode)
    {
        _decode = decode;
    }

    // 加载lua文件
    public void LoadFile(string filePath)
    {
        // Goes through Lua require, so the name reaches luaLoader and a module that was already
        // required is not run again.
        string require = string.Format("require '{0}'", filePath);
        _luaEnv.DoString(require);
    }

    private void init()
    {
        _luaEnv = new LuaEnv();
        _luaEnv.AddLoader(luaLoader);
    }

    // lua文件加载器，用于查找并加载lua文件
    private byte[] luaLoader(ref string filePath)
    {
        if (_searchDir == null)
        {
            Debug.LogError("先addSearchDir增加lua搜索目录");
            return null;
        }
        for (int i = 0; i < _searchDir.Count; i++)
        {
            // Plain string joining: each directory needs its trailing separator, and no extension
            // is added to the name.
            string fullPath = _searchDir[i] + filePath;
            if (File.Exists(fullPath))
            {
                byte[] content = File.ReadAllBytes(fullPath);
                if (_decode != null)
                {
                    // Decoding runs only on a file that was found, before its bytes reach Lua.
                    content = _decode(content);
                }
                return content;
            }
        }
        Debug.LogError("没找到lua文件：" + filePath);
        return null;
    }

}
