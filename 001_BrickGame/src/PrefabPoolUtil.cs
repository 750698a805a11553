/*
 * Pools GameObjects loaded through GameModule.Resource, keyed by load path. LoadGameObject reuses
 * an inactive pooled instance or loads a new one, and records which key it came from. RecoverObj
 * uses that record to park the object, deactivated, under a persistent cache root, or destroys it
 * when the key's pool is full or the object is unknown.
 */
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UniFramework;


/// <summary>
/// prefab池
/// </summary>
public class PrefabPoolUtil
{
    /// <summary>
    /// This is a per-key limit: with 10 pooled, the eleventh recovered object of that key is
    /// destroyed.
    /// </summary>
    public int maxCount = 10;
    //缓存对象的来源 key 缓存对象 
    Dictionary<GameObject, string> dicObj;


    //缓存prefab的池子
    //保存path
    Dictionary<string, List<GameObject>> dicCache;

    public GameObject cacheRoot;

    static PrefabPoolUtil _instance;

    public PrefabPoolUtil(string name = "CachePrefab")
    {
        Reset();
        cacheRoot = new GameObject(name);
        // The root survives scene loads, so pooled objects parented to it do too.
        Object.DontDestroyOnLoad(cacheRoot);
    }

    public void Clear()
    {
        foreach (var subPool in dicCache)
        {
            foreach (var item in subPool.Value)
            {
                Object.Destroy(item);
            }
        }
        // Forgetting handed-out objects means a later RecoverObj of one that is still active
        // destroys it instead of pooling it.
        dicObj.Clear();
        dicCache.Clear();
    }

    private void Reset()
    {
        dicCache = new Dictionary<string, List<GameObject>>();
        dicObj = new Dictionary<GameObject, string>();
    }

    /// <summary>
    /// 从池子中加载一个gameobject出来
    /// </summary>
    public GameObject LoadGameObject(string bundleUrl, string prefabName = null)
    {

        string key = bundleUrl;
        // LoadGameObject("guns", "Rifle") uses the key "guns@Rifle" and, on a miss, loads the path
        // "guns/Rifle".
        if (prefabName != null)
            key = bundleUrl + "@" + prefabName;
        List<GameObject> lisCache = null;
        GameObject g = null;
        if (dicCache.TryGetValue(key, out lisCache))
        {
            if (lisCache.Count > 0)
            {
                g = lisCache[0];
                dicObj[g] = key;
                lisCache.RemoveAt(0);
                g.SetActive(true);
                return g;
            }
        }
        g = GameModule.Resource.LoadGameObject(prefabName != null ? bundleUrl + "/" + prefabName : bundleUrl);
        dicObj[g] = key;
        g.SetActive(true);
        return g;
    }

    /// <summary>
    /// 回收一个游戏对象
    /// </summary>
    public void RecoverObj(GameObject obj)
    {

        string key = null;
        // An inactive object this pool is not tracking is ignored, neither pooled nor destroyed. A
        // second recovery of an already pooled object therefore does nothing.
        if (!obj.activeSelf && !dicObj.ContainsKey(obj)) return;
        // While the cache root is inactive, objects reaching this check are destroyed rather than
        // pooled.
        if (dicObj.TryGetValue(obj, out key) && cacheRoot.activeSelf)
        {
            List<GameObject> lis = null;
            dicObj.Remove(obj);
            if (!dicCache.TryGetValue(key, out lis))
            {
                dicCache[key] = lis = new List<GameObject>();
            }
            if (lis.Count < maxCount)
            {
                obj.SetActive(false);
                obj.transform.parent = cacheRoot.transform;
                lis.Add(obj);
            }
            else
            {
                Object.Destroy(obj);
            }

        }
        else
        {
            Object.Destroy(obj);
        }
    }
}
