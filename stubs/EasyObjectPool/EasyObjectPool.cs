// Replacement of EasyObjectPool (MarchingBytes): named pools of instances of prefabs, handed out active and taken back inactive.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MarchingBytes
{
    [Serializable]
    public class PoolInfo
    {
        public string poolName;
        public GameObject prefab;
        public int poolSize;
        public bool fixedSize;
    }

    /// <summary>On every pooled instance: the pool it belongs to, and whether it is back in it.</summary>
    public class PoolObject : MonoBehaviour
    {
        public string poolName;
        public bool isPooled;
    }

    /// <summary>Pooled instances live under the pool's object while they wait, inactive.</summary>
    public class EasyObjectPool : MonoBehaviour
    {
        public PoolInfo[] poolInfo = new PoolInfo[0];
        readonly Dictionary<string, List<GameObject>> free = new Dictionary<string, List<GameObject>>();
        readonly Dictionary<string, PoolInfo> infos = new Dictionary<string, PoolInfo>();

        void Awake()
        {
            foreach (PoolInfo info in poolInfo) Create(info);
        }

        /// <summary>Registers a pool by name (the host's stand-in for the inspector list) and fills it with 'size' instances.</summary>
        public void AddPool(string poolName, GameObject prefab, int size)
        {
            var info = new PoolInfo { poolName = poolName, prefab = prefab, poolSize = size };
            Array.Resize(ref poolInfo, poolInfo.Length + 1);
            poolInfo[poolInfo.Length - 1] = info;
            Create(info);
        }

        void Create(PoolInfo info)
        {
            if (info == null || info.poolName == null || infos.ContainsKey(info.poolName)) return;
            infos[info.poolName] = info;
            free[info.poolName] = new List<GameObject>();
            for (int i = 0; i < info.poolSize; i++) free[info.poolName].Add(NewInstance(info));
        }

        GameObject NewInstance(PoolInfo info)
        {
            GameObject go = Instantiate(info.prefab, transform);
            go.SetActive(false);
            PoolObject po = go.GetComponent<PoolObject>() ?? go.AddComponent<PoolObject>();
            po.poolName = info.poolName;
            po.isPooled = true;
            return go;
        }

        /// <summary>An instance from the named pool, active; a new one when the pool is empty (null when it has a fixed size).</summary>
        public GameObject GetObjectFromPool(string poolName)
        {
            if (poolName == null || !infos.TryGetValue(poolName, out PoolInfo info))
            {
                Debug.LogWarning("Invalid pool name specified: " + poolName);
                return null;
            }
            List<GameObject> list = free[poolName];
            list.RemoveAll(g => !g);
            GameObject go;
            if (list.Count > 0) { go = list[list.Count - 1]; list.RemoveAt(list.Count - 1); }
            else if (!info.fixedSize) go = NewInstance(info);
            else
            {
                Debug.LogWarning("No object available in pool " + poolName);
                return null;
            }
            go.GetComponent<PoolObject>().isPooled = false;
            go.SetActive(true);
            return go;
        }

        /// <summary>Deactivates the instance and puts it back under the pool, in the pool it came from.</summary>
        public void ReturnObjectToPool(GameObject go)
        {
            if (go == null) return;
            PoolObject po = go.GetComponent<PoolObject>();
            if (po == null || po.poolName == null || !free.ContainsKey(po.poolName))
            {
                Debug.LogWarning(go.name + " is not a pooled instance");
                return;
            }
            if (po.isPooled)
            {
                Debug.LogWarning(go.name + " is already in pool " + po.poolName);
                return;
            }
            po.isPooled = true;
            go.SetActive(false);
            if (go.transform.parent != transform) go.transform.SetParent(transform);
            free[po.poolName].Add(go);
        }
    }
}
