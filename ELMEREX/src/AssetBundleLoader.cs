/*
 * Wraps one Unity AssetBundle loaded from disk, caches the assets it loads by name, and pools the
 * GameObject instances made from cached prefabs. A load call fills _loadedAssets. TryGetAssetItem
 * then hands out an idle pooled instance, or instantiates a new one tagged with an AssetItem
 * component that links back to its loader. Marking an instance used raises the loader's reference
 * count and releasing it lowers the count. When the count reaches zero a grace period starts,
 * after which CanRelease reports that the bundle may go. Init must run before any load, and
 * Dispose clears the cache, destroys pooled instances and unloads the bundle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleLoader
{
    /// <summary>
    /// Seconds the bundle stays alive after its reference count falls to zero, before CanRelease
    /// may return true.
    /// </summary>
    private static float _cacheTime = 30.0f;
    /// <summary>
    /// Scratch list shared by all loaders for ReleaseGameObject; it is cleared before each use so
    /// that call does not allocate a new list.
    /// </summary>
    private static List<AssetItem> _list = new List<AssetItem>(); 
    /// <summary>
    /// Cache of loaded assets keyed by name; a hit here skips the bundle load.
    /// </summary>
    private Dictionary<string, UnityEngine.Object> _loadedAssets = new Dictionary<string, UnityEngine.Object>();
    public string path;
    private AssetBundle _ab;
    /// <summary>
    /// Counts live uses: pooled instances marked used plus external OnReference calls;
    /// ReleaseReference never takes it below zero.
    /// </summary>
    private int _referenceCount = 0;
    private bool _autoGC = true;
    public bool isDisposed = false;
    /// <summary>
    /// When set, Dispose returns without doing anything and CanRelease stays false.
    /// </summary>
    private bool dontRelease = false;
    /// <summary>
    /// Gets the loader path appended on each AddReference call.
    /// </summary>
    public List<string> ReferenceInfo = new List<string>();
    
    /// <summary>
    /// Component added to each instance spawned from this loader's prefabs; it tracks whether the
    /// instance is in use and the transform it was spawned with, and either returns the instance to
    /// the pool or drops it.
    /// </summary>
    protected class AssetItem : MonoBehaviour
    {
        internal AssetBundleLoader _belong;
        internal bool _inUsed=false;
        internal string assetName;

        public Vector3 OriginalPos;
        public Vector3 OrginalScale;
        public Quaternion OriginalRot;

        void Start()
        {
           

        }

        /// <summary>
        /// Returns the instance to the pool: it drops one reference and deactivates the object, but
        /// keeps it in _InstantiateItems so TryGetAssetItem can reuse it.
        /// </summary>
        void InnerRelease()
        {
            if (_belong != null)
            {
                _belong.ReleaseReference();
            }
            _inUsed = false;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Releases the reference both in ResourceManager and in the loader, and removes the item
        /// from the pool so it is not handed out again; the GameObject itself is neither
        /// deactivated nor destroyed here.
        /// </summary>
        void Destroy()
        {
            ResourceManager.Instance.ReleaseReference(_belong.path);
            _belong.ReleaseReference();
            if (_belong._InstantiateItems.Contains(this))
            {
                _belong._InstantiateItems.Remove(this);
            }
            _inUsed = false;
        }

        void EnableAll()
        {
            for (int i = transform.childCount - 1; i >= 0; --i)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
        }

        void OnEnable()
        {
        }

        /// <summary>
        /// Does nothing for an item that is not in use, so a second Release cannot lower the count
        /// twice. The instance is detached from its parent first, so it is not destroyed along with
        /// that parent while it sits idle.
        /// </summary>
        public void Release(bool _destroy=false)
        {
            if (_inUsed)
            {
                transform.SetParent(null);
                if (!_destroy)
                {
                    InnerRelease();
                }
                else
                {
                    Destroy();
                }
            }
        }

        /// <summary>
        /// Activates the item and adds one reference; the _inUsed guard makes repeated calls count
        /// only once.
        /// </summary>
        internal void MarkAsUsed()
        {
            if (!_inUsed)
            {
                _belong.AddReference(_belong.path);
                _inUsed = true;
                gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// An instance destroyed while still in use, for example by destroying its parent or
        /// through Dispose, gives its reference back through the pooled release path.
        /// </summary>
        void OnDestroy()
        {
            if (_inUsed)
            {
                 Release();
            }
        }
    }

    public AssetBundleLoader()
    {

    }

    public int ReferenceCount
    {
        get { return _referenceCount; }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public AssetBundleLoader Init(string path)
    {
        return Init(path, true);
    }

    /// <summary>
    /// Loads the bundle synchronously from the path PathUtil.GetResPath resolves, and throws when
    /// Unity returns no bundle, so a returned loader has a bundle. It also resets the reference
    /// count and the disposed flag, so a disposed loader can be initialized again.
    /// </summary>
    public AssetBundleLoader Init(string path, bool autoGC)
    { 
        this.path = path;
        this.isDisposed = false;
        string _path = PathUtil.GetResPath(path);
        _ab = AssetBundle.LoadFromFile(_path);
        if (_ab == null)
        {
            throw new System.Exception("Can not find file with path:" + path);
        }
        _autoGC = autoGC;
        _referenceCount = 0;
        return this;
    }

   /// <summary>
   /// Pool of instances created by TryGetAssetItem, both in use and idle; it is created on the
   /// first instance request.
   /// </summary>
   List<AssetItem> _InstantiateItems;

    /// <summary>
    /// Prunes entries whose component or GameObject has been destroyed (Unity reports those as
    /// null), advancing the index only past survivors. For example, [A, destroyed, B] becomes [A,
    /// B] and no dispose happens. If the pool ends up empty, or was never created, and no
    /// references remain, the loader disposes itself.
    /// </summary>
    public void ReleaseUnuseAsset()
    {
        string[] _sArray = path.Split('/');
        if (_InstantiateItems != null)
        {
            int i = 0;
            while (i < _InstantiateItems.Count)
            {
                if (_InstantiateItems[i] != null && _InstantiateItems[i].gameObject != null)
                {
                    ++i;
                    continue;
                }
                _InstantiateItems.RemoveAt(i);
            }
        }
        if (_InstantiateItems == null || _InstantiateItems.Count == 0)
        {
            if (_referenceCount == 0)
            {
                Dispose();
            }
        }
    }

    /// <summary>
    /// Eagerly loads every asset in the bundle into the cache, keyed by the names GetAllAssetNames
    /// returns.
    /// </summary>
    public void LoadAll()
    {
        if (_ab != null)
        {
            string[] _allAssets = _ab.GetAllAssetNames();
            if (_allAssets != null)
            {
                for (int i = 0; i < _allAssets.Length; ++i)
                {
                    _loadedAssets[_allAssets[i]] = _ab.LoadAsset(_allAssets[i]);
                }
            }

        }
    }

    public void LoadAndCacheAll()
    {
        if (_ab != null)
        {
            string[] _allAssets = _ab.GetAllAssetNames();
            if (_allAssets != null)
            {
                for (int i = 0; i < _allAssets.Length; ++i)
                {
                    _loadedAssets[_allAssets[i]] = _ab.LoadAsset(_allAssets[i]);
                }
            }
        }
    }

    public string[] GetAllAssetsName()
    {
        if (_ab != null)
            return _ab.GetAllAssetNames();
        return null;
    }

    public void MarkAutoGC(bool value)
    {
        _autoGC = value;
    }

    public void MarkDontRelease(bool value)
    {
        dontRelease = value;
    }


    /// <summary>
    /// True only when release is not blocked, auto GC is on, no references remain and the grace
    /// time has passed. For example, with the last reference freed at realtime 100 and a 30 s cache
    /// time, this stays false until after 130.
    /// </summary>
    public bool CanRelease()
    {
        return  !dontRelease && _autoGC && _referenceCount == 0 && Time.realtimeSinceStartup > _canReleaseTime;
    }

    public bool IsDontRelease()
    {
        return dontRelease;
    }

    public bool IsAutoGC()
    {
        return _autoGC;
    }

    /// <summary>
    /// Destroys every pooled instance, whether in use or idle; destroying in-use ones later runs
    /// their OnDestroy, which drops their references. forceUnload is passed to AssetBundle.Unload,
    /// where true also unloads objects already loaded from the bundle.
    /// </summary>
    public void Dispose(bool forceUnload = true)
    {
        if (dontRelease)
            return;
        isDisposed = true;
        _loadedAssets.Clear();
        if(_InstantiateItems!=null&&_InstantiateItems.Count>0)
        {
            for(int i =0;i < _InstantiateItems.Count;i++)
            {
                if (_InstantiateItems[i]!=null)
                {
                    _InstantiateItems[i].transform.SetParent(null);
                    GameObject.Destroy(_InstantiateItems[i].gameObject);
                }
            }
            _InstantiateItems.Clear();
        }
        if (_ab != null)
            _ab.Unload(forceUnload);
    }

    /// <summary>
    /// Null or empty names return null without touching the bundle; a name the bundle lacks also
    /// returns null and is not cached.
    /// </summary>
    private Object LoadAsset(string assetName)
    {
        if (string.IsNullOrEmpty(assetName))
            return null;
        UnityEngine.Object _obj = null;
        if (!_loadedAssets.TryGetValue(assetName, out _obj))
        {
            if (_ab != null)
            {
                _obj = _ab.LoadAsset(assetName);
                if (_obj != null)
                {
                    // Cached under the requested assetName so later lookups by that name match.
                    _loadedAssets[assetName] = _obj;
                }
            }
        }
       
        return _obj;
    }

    /// <summary>
    /// Loads with a type filter, so an asset of another type under that name gives null. A hit is
    /// cached under the loaded object's name.
    /// </summary>
    private Object LoadAsset<T>(string assetName)
    {
        UnityEngine.Object _obj;
        if (!_loadedAssets.TryGetValue(assetName, out _obj))
        {
            if (_ab != null)
            {
                _obj = _ab.LoadAsset(assetName,typeof(T));
                if (_obj != null)
                {
                    _loadedAssets[_obj.name] = _obj;
                }
            }
        }
        return _obj;
    }


    /// <summary>
    /// Makes sure the prefab is cached, then hands out a pooled instance; returns null when the
    /// asset could not be loaded.
    /// </summary>
    public GameObject LoadGameObject(string assetName)
    {
        if (!_loadedAssets.ContainsKey(assetName))
        {
            Object _obj = LoadAsset(assetName);
        }
        AssetItem _item;
        if (TryGetAssetItem(assetName, out _item))
        {
            return _item.gameObject;
        }
        return null;
    }

   
    /// <summary>
    /// Realtime before which CanRelease stays false; it starts at 0, so an idle loader can be
    /// released at once.
    /// </summary>
    private float _canReleaseTime = 0;
    public delegate void LoadGOCallBack(GameObject go);
    /// <summary>
    /// Coroutine form of LoadGameObject: the prefab loads through LoadAssetAsync, is renamed to
    /// assetName and cached. When the bundle yields no asset, the coroutine ends without calling
    /// func. A cached asset still waits for end of frame, so func also runs after a yield in that
    /// case.
    /// </summary>
    public IEnumerator LoadGameObjectAsync(string assetName, LoadGOCallBack func)
    {
        Object _go;
        if (!_loadedAssets.TryGetValue(assetName, out _go))
        {
            if (_ab != null)
            {
                // Pushes the earliest release time 30 seconds ahead, so CanRelease stays false
                // while the request is pending.
                _canReleaseTime = Time.realtimeSinceStartup + 30;
                AssetBundleRequest _abReq= _ab.LoadAssetAsync<Object>(assetName);
                yield return _abReq;
                _go = _abReq.asset;
                if(_go==null)
                {
                    yield break;
                }
                _go.name = assetName;
                _loadedAssets[_go.name] = _go;
            }
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }
        AssetItem _item;
        if (TryGetAssetItem(assetName, out _item))
        {
            func(_item.gameObject);
        }
        else
            func(null);
    }

    /// <summary>
    /// Checks the cache by assetName, then falls back to a Sprite-typed bundle load; returns null
    /// when the result is not a Sprite.
    /// </summary>
    public Sprite LoadSprite(string assetName)
    {
        UnityEngine.Object _sp = null;
        if (!_loadedAssets.TryGetValue(assetName, out _sp))
        {
            _sp =LoadAsset<Sprite>(assetName);
        }
        return _sp as Sprite;
    }
    /// <summary>
    /// Loads untyped and then casts, so a name whose asset is of another type yields null rather
    /// than throwing.
    /// </summary>
    public T Load<T>(string assetName) where T : UnityEngine.Object
    {
        UnityEngine.Object _sp = null;
        if (!_loadedAssets.TryGetValue(assetName, out _sp))
        {
            _sp = LoadAsset(assetName);
        }
        return _sp as T;
    }

    public Texture LoadTexture(string assetName)
    {
        UnityEngine.Object _t = null;
        if (!_loadedAssets.TryGetValue(assetName, out _t))
        {
            _t = LoadAsset(assetName);
        }
        return _t as Texture;
    }


    public delegate void LoadTextureCallBack(Texture tx);
    /// <summary>
    /// Unlike LoadGameObjectAsync, func is always called, with null when the load fails or the
    /// asset is not a Texture.
    /// </summary>
    public IEnumerator LoadTextureAsync(string assetName, LoadTextureCallBack func)
    {
        Object _go;
        if (!_loadedAssets.TryGetValue(assetName, out _go))
        {
            if (_ab != null)
            { 
                _canReleaseTime = Time.realtimeSinceStartup + 30;
                AssetBundleRequest _abReq = _ab.LoadAssetAsync<Object>(assetName);
                yield return _abReq;
                _go = _abReq.asset;
                if (_go != null)
                {
                    _go.name = assetName;
                    _loadedAssets[_go.name] = _go;
                }
            }
        }
        func(_go as Texture);
    }

    public GameObject LoadGameObject(string assetName, Vector3 position, Quaternion rotation)
    {
        if (!_loadedAssets.ContainsKey(assetName))
        {
            Object _obj = LoadAsset(assetName);
        }
        AssetItem _item;
        if (TryGetAssetItem(assetName, position, rotation, out _item))
        {
            return _item.gameObject;
        }
        return null;
    }



    /// <summary>
    /// Reuses the first idle pooled instance spawned for assetName. Otherwise it instantiates the
    /// cached prefab, records its spawn transform, tags it with an AssetItem bound to this loader
    /// and adds it to the pool. Either way the item is marked used, which adds one reference. When
    /// the prefab is not cached, ResourceManager.CheckLoaderPaths is called and false is returned.
    /// </summary>
    private bool TryGetAssetItem(string assetName, out AssetItem item)
    {
        item = null;
        AssetItem _item = null;
        if (_InstantiateItems == null)
        {
            _InstantiateItems = new List<AssetItem>();
        }
        if (_InstantiateItems.Count > 0)
        {
            for (int i = 0; i < _InstantiateItems.Count; i++)
            {
                _item = _InstantiateItems[i];
                if (_item != null && (!_item._inUsed) && assetName.Equals(_item.assetName))
                {
                    item = _item;
                    break;
                }
            }
        }
        if (item == null)
        {
            if (!_loadedAssets.ContainsKey(assetName))
            {
                ResourceManager.Instance.CheckLoaderPaths();
                return false;
            }
            GameObject _loadGo = _loadedAssets[assetName] as GameObject;
            _loadGo = GameObject.Instantiate(_loadGo);
            _loadGo.name = assetName;
            item = _loadGo.AddComponent<AssetItem>();
            item.OriginalPos = _loadGo.transform.position;
            item.OriginalRot = _loadGo.transform.rotation;
            item.OrginalScale = _loadGo.transform.localScale;
            item._belong = this;
            item.assetName = assetName;
            _InstantiateItems.Add(item);


        }
        if (item != null)
        {
            item.MarkAsUsed();
        }
        return item != null;
    }

    private bool TryGetAssetItem(string assetName, Vector3 pos, Quaternion rta, out AssetItem item)
    {
        item = null;
        AssetItem _item = null;
        if (_InstantiateItems == null)
        {
            _InstantiateItems = new List<AssetItem>();
        }
        if (_InstantiateItems.Count > 0)
        {
            for (int i = 0; i < _InstantiateItems.Count; i++)
            {
                 _item= _InstantiateItems[i];
                if (_item != null && (!_item._inUsed) && assetName.Equals(_item.assetName))
                {
                    item = _item;
                    // Release detached the idle instance from its parent, so these local values
                    // act as world position and rotation unless it has since been reparented.
                    item.transform.localPosition = pos;
                    item.transform.localRotation = rta;
                    break;
                }
            }
        }
        if (item == null)
        {
            // A missing key yields no item, as in the overload above.
            if (!_loadedAssets.ContainsKey(assetName))
            {
                return false;
            }
            GameObject _loadGo = _loadedAssets[assetName] as GameObject;
            _loadGo = GameObject.Instantiate(_loadGo, pos, rta);
            _loadGo.name= assetName;
            item = _loadGo.AddComponent<AssetItem>();
            item.OriginalPos = _loadGo.transform.position;
            item.OriginalRot = _loadGo.transform.rotation;
            item.OrginalScale = _loadGo.transform.localScale;
            item._belong =this;
            item.assetName = assetName;
            _InstantiateItems.Add(item);

            
        }
        item.MarkAsUsed();
        return item != null;
    }

    public AudioClip LoadAudioClip(string assetName)
    {
       return LoadAsset(assetName) as AudioClip;
    }

    public Font LoadFont(string assetName)
    {
        return LoadAsset(assetName) as Font;
    }

    /// <summary>
    /// Lowers the count without going below zero. Reaching zero with auto GC on starts the grace
    /// period, so a call at realtime 50 sets a release time of 80. A call when the count is already
    /// zero restarts that period.
    /// </summary>
    private void ReleaseReference()
    {
        if (_referenceCount > 0)
        {
            _referenceCount--;
        }
        if (_autoGC && _referenceCount == 0)
        {
            _canReleaseTime = Time.realtimeSinceStartup + _cacheTime;
        }
    }

    /// <summary>
    /// Public counterpart of AddReference for holders that are not pooled instances, such as
    /// MaterialAssetItem; each call should be paired with DeReference.
    /// </summary>
    public void OnReference()
    {
        _referenceCount++;
    }

    public void DeReference()
    {
        ReleaseReference();
    }

    private void AddReference(string info)
    {
        ReferenceInfo.Add(info);
        _referenceCount++;
    }

    /// <summary>
    /// Detaches go, then returns every active AssetItem under it, go itself included, to its pool.
    /// It also resets go's transform to each item's recorded spawn values in turn, so with several
    /// items the last one's values remain. A GameObject without any active AssetItem is destroyed
    /// instead.
    /// </summary>
    public static void ReleaseGameObject(GameObject go)
    {
        go.transform.parent = null;
        _list.Clear();
        go.GetComponentsInChildren<AssetItem>(_list);
        if (_list.Count > 0)
        {
            for(int i = 0; i < _list.Count; i++)
            {
                _list[i].Release();
                go.transform.position = _list[i].OriginalPos;
                go.transform.rotation = _list[i].OriginalRot;
                go.transform.localScale = _list[i].OrginalScale;
            }
        }
        else
        {
            GameObject.Destroy(go);
        }
    }
}
