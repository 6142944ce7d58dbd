/*
 * Keeps named pools that are all built from the one Item prefab. It hands out and takes back
 * pooled objects by pool name. InitPool registers a pool, and GetObjectFromPool can also register
 * one on the fly when autoCreate is positive. Returned objects find their pool through the
 * poolName stored on their PoolObject component.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ELMEREX {
    // added to pooled prefabs

    [UnityEngine.DisallowMultipleComponent, UnityEngine.AddComponentMenu("")]
    public class PoolObject : MonoBehaviour {
        /// <summary>
        /// Key that ReturnObjectToPool uses to find the owning pool. Objects without this component
        /// are ignored on return.
        /// </summary>
        public string poolName;
        public bool isPooled;
    }

    [UnityEngine.DisallowMultipleComponent, UnityEngine.AddComponentMenu("")]
    public class LSMgr : MonoBehaviour {

        // インスタンスの保持
        private static LSMgr mInstance = null;

        // プール化しているオブジェクトを格納
        private Dictionary<string, Pool> poolDict = new Dictionary<string, Pool>();

        public GameObject Item;

        void Awake() {
            // Each Awake overwrites the static field, so with several managers the last one to
            // wake is kept.
            mInstance = this;
        }

        // @breif  Spwanするオブジェクトを登録する、必ず最初に呼び出す
        public void InitPool(string poolName, int size, PoolInflationType type = PoolInflationType.DOUBLE)
        {
            // 登録済みであれば登録しない
            if (poolDict.ContainsKey(poolName))
                return;

            // Every pool gets the same Item prefab, so a pool name selects a pool, not a prefab.
            // Registering an existing name again is a no-op.
            poolDict[poolName] = new Pool(poolName, Item, this.gameObject, size, type);
        }

        // @breif プールから未使用のオブジェクトを取ってくる
        public GameObject GetObjectFromPool(string poolName, bool autoActive = true, int autoCreate = 0)
        {
            GameObject result = null;

            // 未登録のプール名かつ autoCreate !=0 かつ poolSizeより大きい、自動拡張する
            if (!poolDict.ContainsKey(poolName) && autoCreate > 0) {
                // For example, an unknown name with autoCreate 5 registers a pool of size 5 using
                // INCREMENT instead of the default DOUBLE.
                InitPool(poolName, autoCreate, PoolInflationType.INCREMENT);
            }

            // With an unregistered name and autoCreate 0, no pool exists and null is returned.
            if (poolDict.ContainsKey(poolName))
            {
                var pool = poolDict[poolName];
                result = pool.NextAvailableObject(autoActive);
            }
            return result;
        }

        // #breif プールに返却する
        public void ReturnObjectToPool(GameObject go)
        {
            var objectToReturn = go.GetComponent<PoolObject>();
            if (objectToReturn == null)
            {
                return;
            }
            else
            {
                Pool pool = null;
                // An object whose poolName matches no registered pool is left as it is.
                if (poolDict.TryGetValue(objectToReturn.poolName, out pool))
                {
                    pool.ReturnObjectToPool(objectToReturn);
                }
            }
        }

        public void ReturnTransformToPool(Transform t)
        {
            if (null == t) {
                return;
            }
            t.gameObject.SetActive(false);
            // The object is deactivated and detached with worldPositionStays false before the pool
            // receives it.
            t.SetParent(null, false);
            ReturnObjectToPool(t.gameObject);
        }
    }




}
