/*
 * Loads assets from AssetBundles through one AssetBundleLoader per bundle path, kept in a
 * dictionary and a list, and frees them by reference counting driven by the bundle manifest.
 * LoadManifest must run before dependencies are tracked: when a loader is created or revived,
 * every dependency listed in the manifest gets a loader and a reference, and releasing a loader
 * drops those references and releases any dependency that CanRelease then allows. The load methods
 * resolve a "bundle:asset" path, or a bundle and asset name, to a loader and hand the work to it.
 * A timed GC pass and the delayed ReleaseUnUseAsset sweep dispose releasable loaders, unlist them
 * and return them to a pool for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ELMEREX;//SkillManager

public class ResourceManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is null until the component has awoken.
    /// </summary>
    static ResourceManager _instance;
    public static ResourceManager Instance { get { return _instance; } }

    private AssetBundleManifest _manifest;
    private Dictionary<string, AssetBundleLoader> _LoaderDic;
    private Dictionary<string, GameObject> _localRes;

    private List<AssetBundleLoader> _loaders;
    private ObjectPool<AssetBundleLoader> _pool = new ObjectPool<AssetBundleLoader>();
    /// <summary>
    /// Running asynchronous GameObject loads keyed "bundle:asset", so StopLoadGameObject can find
    /// and stop them.
    /// </summary>
    private Dictionary<string, Coroutine> _goLoads = new Dictionary<string, Coroutine>();
    private float _gcInterval = 20;

    public AssetBundleManifest Manifest { get { return _manifest; } }

    public void Awake()
    {
        _instance = this;
        // Kept across scene loads so the loaders and the timed GC outlive any one scene.
        DontDestroyOnLoad(gameObject);
        Init();
    }

    private void Init()
    {
        _LoaderDic = new Dictionary<string, AssetBundleLoader>();
        _loaders = new List<AssetBundleLoader>();
        _localRes = new Dictionary<string, GameObject>();
        // Calls GC by its name every _gcInterval seconds, the first time after 20; renaming GC
        // would silently stop the sweep.
        InvokeRepeating("GC", _gcInterval, _gcInterval);
    }

    public void LoadManifest(string path)
    {
        var ab = AssetBundle.LoadFromFile(PathUtil.GetResPath(path));
        _manifest = ab.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
        // Unload(false) frees the manifest bundle but keeps the loaded AssetBundleManifest object
        // usable.
        ab.Unload(false);
    }

    private AssetBundleLoader GetNewLoader()
    {
        // Reuses loaders that GC or ReleaseLoaderImdiate returned to the pool before allocating a
        // new one.
        if (_pool.Count > 0)
        {
            return _pool.GetObject();
        }
        return new AssetBundleLoader();
    }

    public AssetBundleLoader GetLoader(string abPath, bool loadReference = true)
    {

        AssetBundleLoader loader = null;
        bool find = _LoaderDic.TryGetValue(abPath, out loader);
        // A disposed loader still in the dictionary counts as absent and is re-initialised in
        // place rather than replaced.
        if (!find || (find && loader.isDisposed))
        { //如果没找到，说明之前不包含这个AB包资源
            if (loadReference)
            {
                // Dependency references are taken only when a loader is created or revived, so
                // repeated lookups of a live loader do not add to its dependencies' counts.
                LoadReference(abPath);//首先记录依赖文件的引用计数
            }

            if (loader == null)
            {
                loader = GetNewLoader().Init(abPath);//assetbundleloader文件处理是另外的AB包文件
            }
            else
            {
                loader.Init(abPath);
            }
            _LoaderDic[abPath] = loader;
            // A revived loader is already in _loaders, so only a new one is appended.
            if (!find)
            {
                _loaders.Add(loader);
            }
        }
        return loader;
    }

    /// <summary>
    /// 从已经加载的资源中获取，如果不存在则返回null
    /// </summary>
    /// <param name="abPath"></param>
    /// <returns></returns>
    public AssetBundleLoader GetDependenceLoader(string abPath)
    {
        AssetBundleLoader loader = null;
        if (_LoaderDic.TryGetValue(abPath, out loader))
        {
        }
        return loader;
    }

    public void CheckLoaderPaths()
    {
        foreach (var item in _LoaderDic)
        {
            if (item.Value.path != item.Key)
            {
            }
        }
    }

    public string[] GetAllAssetsName(string abPath)
    {
        // Lowercased here and in the first LoadGameObject overload only; dictionary keys compare
        // case-sensitively, so callers of the other overloads must pass the path in the case used
        // elsewhere.
        AssetBundleLoader loader = GetLoader(abPath.ToLower(), true);
        return loader.GetAllAssetsName();
    }

    public GameObject LoadGameObject(string abPath, string assetName)
    {
        AssetBundleLoader loader = GetLoader(abPath.ToLower(), true);
        return loader.LoadGameObject(assetName);
    }

    public GameObject LoadGameObject(string abPath, string assetName, Vector3 pos, Quaternion rotation)
    {
        AssetBundleLoader loader = GetLoader(abPath, true);
        return loader.LoadGameObject(assetName, pos, rotation);
    }

    public GameObject LoadGameObject(string pathname)
    {
        string[] names = GetBundleFilename(pathname);
        return LoadGameObject(names[0], names[1]);
    }

    /// <summary>
    /// Splits "bundle:asset" on ':'; without a colon the whole path is the bundle and its last path
    /// segment is the asset name, e.g. "ui/login/panel" gives {"ui/login/panel", "panel"}. Returns
    /// null for null or empty input.
    /// </summary>
    public static string[] GetBundleFilename(string pathname)
    {
        if (string.IsNullOrEmpty(pathname))
        {
            return null;
        }
        string[] names = pathname.Split(':');
        if (names.Length > 1)
        {//传参方式是正常的，没有问题
            // With more than one colon every part is returned, and callers read only the first
            // two.
            return names;
        }

        string name = Path.GetFileName(pathname);
        return new string[] { names[0], name };
    }

    public GameObject LoadGameObject(string pathname, Vector3 pos, Quaternion rotation)
    {
        string[] names = GetBundleFilename(pathname);
        return LoadGameObject(names[0], names[1], pos, rotation);
    }

    public T Load<T>(string pathname) where T : Object
    {
        string[] names = GetBundleFilename(pathname);
        if (names == null)
        {
            return default(T);
        }
        AssetBundleLoader loader = GetLoader(names[0], true);
        return loader.Load<T>(names[1]);
    }

    public T Load<T>(string pathname, string name) where T : Object
    {
        AssetBundleLoader loader = GetLoader(pathname, true);
        return loader.Load<T>(name);
    }

    public Sprite LoadSprite(string bundle, string sprite)
    {
        AssetBundleLoader loader = GetLoader(bundle, true);
        return loader.LoadSprite(sprite);
    }

    public Sprite LoadSprite(string path)
    {
        if (string.IsNullOrEmpty(path)) { return null; }
        // Unlike GetBundleFilename, there is no file-name fallback: anything other than exactly
        // one colon gives null.
        if (!path.Contains(":")) { return null; }
        string[] paths = path.Split(':');
        if (paths.Length != 2) { return null; }
        AssetBundleLoader loader = GetLoader(paths[0], true);
        return loader.LoadSprite(paths[1]);
    }

    public Texture LoadTexture(string bundle, string texture)
    {
        AssetBundleLoader loader = GetLoader(bundle, true);
        return loader.LoadTexture(texture);
    }

    public void LoadTextureAsync(string bundle, string texture, AssetBundleLoader.LoadTextureCallBack func)
    {
        AssetBundleLoader loader = GetLoader(bundle, true);
        // The loader's coroutine runs on this component, so it stops if this object is destroyed
        // or deactivated.
        StartCoroutine(loader.LoadTextureAsync(texture, func));
    }

    public void LoadGameObjectSync(string abPath, string assetName, AssetBundleLoader.LoadGOCallBack func)
    {
        AssetBundleLoader loader = GetLoader(abPath, true);
        // The coroutine is stored under "bundle:asset"; starting a second load of the same asset
        // overwrites the entry, so a later stop reaches only the newest one.
        _goLoads[abPath + ":" + assetName] = StartCoroutine(loader.LoadGameObjectAsync(assetName, func));
    }

    public void LoadGameObjectSync(string pathname, AssetBundleLoader.LoadGOCallBack func)
    {
        string[] names = GetBundleFilename(pathname);
        AssetBundleLoader loader = GetLoader(names[0], true);
        _goLoads[names[0] + ":" + names[1]] = StartCoroutine(loader.LoadGameObjectAsync(names[1], func));
    }

    public void StopLoadGameObject(string abPath, string assetName, AssetBundleLoader.LoadGOCallBack func)
    {
        StopGoLoad(abPath + ":" + assetName);
    }

    public void StopLoadGameObject(string pathname, AssetBundleLoader.LoadGOCallBack func)
    {
        string[] names = GetBundleFilename(pathname);
        StopGoLoad(names[0] + ":" + names[1]);
    }

    private void StopGoLoad(string key)
    {
        Coroutine co;
        if (_goLoads.TryGetValue(key, out co))
        {
            // The key is removed before stopping, so a second stop on the same key does nothing.
            _goLoads.Remove(key);
            if (co != null)
            {
                StopCoroutine(co);
            }
        }
    }

    public AudioClip LoadAudio(string abPath, string assetName, bool _music)
    {
        AssetBundleLoader loader = GetLoader(abPath, true);

        AudioClip clip = loader.LoadAudioClip(assetName);
        // Audio bundles are kept: ReleaseLoaderImdiate skips loaders that are not auto-GC or are
        // marked don't-release.
        loader.MarkAutoGC(false);
        loader.MarkDontRelease(true);
        return clip;
    }



    public Material LoadMaterial(string pathname, GameObject go)
    {
        string[] names = GetBundleFilename(pathname);
        if (names == null)
        {
            return null;
        }
        AssetBundleLoader loader = GetLoader(names[0], true);

        // Each call adds a new MaterialAssetItem to go and hands it the loader.
        MaterialAssetItem ds = go.AddComponent<MaterialAssetItem>();
        ds.Init(loader);

        return loader.Load<Material>(names[1]);
    }

    public Font LoadFont(string abPath, string assetName)
    {

        AssetBundleLoader loader = GetLoader(abPath, true);

        return loader.LoadFont(assetName);
    }


    public void DestroyGameObject(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        AssetBundleLoader.ReleaseGameObject(go);
    }

    public void DestroyGameObject(GameObject go, float delay)
    {
        StartCoroutine(DelayDestroy(go, delay));
    }

    IEnumerator DelayDestroy(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        // The null check in DestroyGameObject runs after the wait, so an object destroyed
        // meanwhile, which Unity compares equal to null, is skipped.
        DestroyGameObject(go);
    }

    public void DestroyImmediate(GameObject go)
    {
        if (go != null)
        {
            // Goes straight to Object.DestroyImmediate, without ReleaseGameObject.
            Object.DestroyImmediate(go);
        }
    }

    private void LoadReference(string abPath)
    {
        if (_manifest != null)
        {
            // The manifest lists all dependencies, direct and indirect; each gets a loader if it
            // has none, plus one added reference.
            string[] strs = _manifest.GetAllDependencies(abPath);
            if (strs != null && strs.Length > 0)
            {
                for (int i = 0; i < strs.Length; i++)
                {
                    var loader = GetLoader(strs[i], true);
                    loader.OnReference();
                }
            }
        }
    }

    public void ReleaseReference(string abPath)
    {
        if (_manifest != null)
        {
            string[] strs = _manifest.GetAllDependencies(abPath);
            if (strs != null && strs.Length > 0)
            {
                for (int i = 0; i < strs.Length; i++)
                {
                    // Looks up existing loaders only, so releasing references never creates a
                    // loader.
                    var loader = GetDependenceLoader(strs[i]);
                    if (loader != null)
                    {
                        loader.DeReference();
                    }
                }
            }
        }
    }

    public GameObject InstantiateLocal(string localPath)
    {
        GameObject go;
        // Resources.Load results are cached per path, a missing asset's null included, so a
        // missing path is looked up only once; each call still returns a fresh instance.
        if (!_localRes.TryGetValue(localPath, out go))
        {
            go = Resources.Load<GameObject>(localPath);
            _localRes[localPath] = go;
        }
        if(go == null)
        {
            return null;
        }
        return GameObject.Instantiate(go);
    }

    public AssetBundleLoader LoadAndCacheAll(string abPath, bool autoGc = true, bool _dontRelease = false)
    {
        AssetBundleLoader loader = GetLoader(abPath, true);
        loader.MarkAutoGC(autoGc);
        loader.MarkDontRelease(_dontRelease);
        loader.LoadAndCacheAll();
        return loader;
    }

    /// <summary>
    /// 释放加载器，并释放不用的依赖文件
    /// </summary>
    public void ReleaseLoader(AssetBundleLoader loader)
    {
        // The loader is disposed before its dependencies are dereferenced.
        loader.Dispose(true);
        if (_manifest != null)
        {
            string[] strs = _manifest.GetAllDependencies(loader.path);
            if (strs != null && strs.Length > 0)
            {
                for (int i = 0; i < strs.Length; i++)
                {
                    // loadReference is false, so reaching a dependency here does not add
                    // references to that dependency's own dependencies.
                    AssetBundleLoader temp = GetLoader(strs[i], false);
                    temp.DeReference();
                    if (temp.CanRelease())
                    {
                        // Recursion walks down chains: if A depends on B and the decrement leaves
                        // B's CanRelease true, B is released too and drops its own dependencies'
                        // references.
                        ReleaseLoader(temp);
                    }
                }
            }
        }
    }

    public void ReleaseUnUseAsset()
    {
        StartCoroutine(ReleaseLoaderImdiate());
    }


    IEnumerator ReleaseLoaderImdiate()
    {
        yield return new WaitForSeconds(2);
        AssetBundleLoader temp;
        // An indexed loop reads Count on each step, so loaders added by GetLoader during a release
        // do not break the iteration.
        for (int i = 0; i < _loaders.Count; i++)
        {
            temp = _loaders[i];
            if (!temp.isDisposed && !temp.IsDontRelease() && temp.IsAutoGC() && temp.ReferenceCount == 0)
            {
                // Exceptions from one release are swallowed so the sweep goes on to the remaining
                // loaders.
                try
                {
                    ReleaseLoader(temp);
                }
                catch (System.Exception)
                {

                }
            }
        }

        // Walks backwards so RemoveAt does not shift loaders not yet visited; disposed loaders
        // leave the list and dictionary and go to the pool for GetNewLoader.
        for (int i = _loaders.Count - 1; i >= 0; i--)
        {
            temp = _loaders[i];
            if (temp.isDisposed)
            {
                _loaders.RemoveAt(i);
                _LoaderDic.Remove(temp.path);
                _pool.PoolObject(temp);
            }
        }

        // Waits one frame before asking Unity to unload unreferenced assets and running a
        // collection.
        yield return null;
        Resources.UnloadUnusedAssets();
        // Fully qualified because inside this class the name GC refers to the method below.
        System.GC.Collect();
    }

    private bool IsHaveUnUserLoader()
    {
        for (int i = 0; i < _loaders.Count; i++)
        {
            var tLoader = _loaders[i];
            if (!tLoader.IsDontRelease() && tLoader.ReferenceCount == 0 && tLoader.IsAutoGC())
            {
                return true;
            }
        }
        return false;
    }

    public List<AssetBundleLoader> GetAllLoaders()
    {
        // Returns the live list, not a copy; changes made by the caller affect the manager.
        return _loaders;
    }

    /// <summary>
    /// 定时执行GC用
    /// </summary>
    public void GC()
    {
        // Run by InvokeRepeating from Init; unlike ReleaseLoaderImdiate it leaves the release
        // decision to each loader's CanRelease and does not unload unused assets.
        AssetBundleLoader temp;
        for (int i = 0; i < _loaders.Count; i++)
        {
            temp = _loaders[i];
            if (temp.CanRelease())
            {
                try
                {
                    ReleaseLoader(temp);
                }
                catch (System.Exception)
                {

                }

            }
        }

        for (int i = _loaders.Count - 1; i >= 0; i--)
        {
            temp = _loaders[i];
            if (temp.isDisposed)
            {
                _loaders.RemoveAt(i);
                _LoaderDic.Remove(temp.path);
                _pool.PoolObject(temp);
            }
        }
    }

    private string GetEditorAssetPath(string abPath, string assetName = "")
    {
        string result = string.Empty;
        if (abPath.ToLower().StartsWith("ui/"))
        {
            string[] tempArr = abPath.Split('/');
            result = string.Format("Assets/BundleData/UI/UIPrefabs/{0}/{1}.prefab", tempArr[tempArr.Length - 1], assetName);
        }
        else if (abPath.ToLower().StartsWith("effect/"))
        {
            if (assetName.StartsWith("vfx_ui"))
            {
                result = string.Format("Assets/BundleData/EffectPrefabs/Effect/UI/{0}.prefab", assetName);
            }
            else
            {
                result = string.Format("Assets/BundleData/EffectPrefabs/Effect/{0}.prefab", assetName);
            }
        }
        else if (abPath.ToLower().StartsWith("character/"))
        {
            result = string.Format("Assets/BundleData/ScenePrefabs/Character/{0}.prefab", assetName);
        }
        else if (abPath.ToLower().StartsWith("theme/"))
        {
            result = string.Format("Assets/BundleData/ScenePrefabs/Theme/{0}.prefab", assetName);
        }
        else if (abPath.ToLower().StartsWith("item/"))
        {
            result = string.Format("Assets/BundleData/ScenePrefabs/Item/{0}.prefab", assetName);
        }
        else
        {
            Debug.LogError("无法确定编辑器下资源路径:" + abPath);
        }
        return result;
    }
}
