/*
 * Keeps inactive clones of one prefab in a stack under a root transform. Populate creates clones,
 * tags each with a PoolObject carrying the pool name and parks it through AddObjectToPool.
 * NextAvailableObject pops a clone, growing the pool first when the stack is empty, and
 * ReturnObjectToPool parks one again. The isPooled flag on each PoolObject tracks whether it sits
 * in the stack.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ELMEREX
{
    /// <summary>
    /// One LSMgr pool: clones of a prefab kept under the manager's object. When none is free it
    /// grows by one (INCREMENT) or by its current size (DOUBLE).
    /// </summary>
    public class Pool
    {
        private string poolName;
        private GameObject prefab;
        private Transform root;
        private PoolInflationType inflationType;
        private int totalCount;
        private Stack<GameObject> available = new Stack<GameObject>();

        public Pool(string poolName, GameObject prefab, GameObject rootPoolObj, int initialCount, PoolInflationType type)
        {
            this.poolName = poolName;
            this.prefab = prefab;
            this.root = rootPoolObj.transform;
            this.inflationType = type;
            Populate(initialCount);
        }

        private void Populate(int count)
        {
            for (int i = 0; i < count; i++)
            {
                GameObject go = Object.Instantiate(prefab);
                PoolObject po = go.GetComponent<PoolObject>();
                if (po == null)
                {
                    po = go.AddComponent<PoolObject>();
                }
                po.poolName = poolName;
                AddObjectToPool(po);
                // totalCount counts every clone made, whether handed out or not; DOUBLE growth
                // reads it.
                totalCount++;
            }
        }

        private void AddObjectToPool(PoolObject po)
        {
            po.isPooled = true;
            po.gameObject.SetActive(false);
            po.transform.SetParent(root, false);
            available.Push(po.gameObject);
        }

        public GameObject NextAvailableObject(bool autoActive)
        {
            if (available.Count == 0)
            {
                // With DOUBLE and totalCount 4, four clones are added, making 8; INCREMENT adds 1.
                // With totalCount 0 either type adds 1, since doubling zero would add none and Pop
                // would throw on the empty stack.
                Populate(inflationType == PoolInflationType.INCREMENT || totalCount == 0 ? 1 : totalCount);
            }
            GameObject go = available.Pop();
            go.GetComponent<PoolObject>().isPooled = false;
            if (autoActive)
            {
                go.SetActive(true);
            }
            return go;
        }

        public void ReturnObjectToPool(PoolObject po)
        {
            // Objects of another pool, or ones already pooled, are ignored, so returning an object
            // twice does not push it twice.
            if (poolName.Equals(po.poolName) && !po.isPooled)
            {
                AddObjectToPool(po);
            }
        }
    }
}
