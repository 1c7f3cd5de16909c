/*
 * Caches assets in one static dictionary keyed by path, shared by the Resources loaders, the
 * sprite downloader and the bundle import. A key filled by any of them is served to all.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class ResourceCache
{
    private static Dictionary<string, Object> resourceCache = new Dictionary<string, Object>();

    /// <summary>
    /// Entries are keyed by path only, so asking for a path already cached under another type gives
    /// null from the cast, with no warning.
    /// </summary>
    public static T Load<T>(string path) where T : Object
    {
        if (!resourceCache.ContainsKey(path))
        {
            resourceCache[path] = Resources.Load<T>(path);
        }
        // A failed load is removed again, so the next call retries instead of serving a cached
        // null.
        if (resourceCache[path] == null)
        {
            resourceCache.Remove(path);
            Debug.LogWarning(path);
            return null;
        }

        return resourceCache[path] as T;
    }

    public static T Load<T>(string path, string name) where T : Object
    {
        string FullPath = string.Format("{0}/{1}", path, name);
        // On a miss, every asset in the folder is cached under "path/name". A name still absent
        // afterwards makes each later call reload the whole folder.
        if (!resourceCache.ContainsKey(FullPath))
        {
            T[] objectArray = Resources.LoadAll<T>(path);
            foreach (Object o in objectArray)
            {
                resourceCache[string.Format("{0}/{1}", path, o.name)] = o;
            }
        }
        if (!resourceCache.ContainsKey(FullPath))
        {
            Debug.LogWarning(FullPath);
            return null;
        }
        return resourceCache[FullPath] as T;
    }

    public delegate void OnDownloadComplete(Sprite sprite);
    public static void DownloadSprite(string url, MonoBehaviour obj, OnDownloadComplete callback)
    {
        // A cached sprite reaches the callback at once. Otherwise the download runs as a coroutine
        // on obj, and two calls for the same url made before it finishes both download.
        if (!resourceCache.ContainsKey(url))
        {
            obj.StartCoroutine(AsyncDownload(url, callback));
        }
        else
        {
            if (callback != null)
            {
                callback(resourceCache[url] as Sprite);
            }
        }
    }

    static IEnumerator AsyncDownload(string url, OnDownloadComplete callback)
    {
        WWW www = new WWW(url);
        yield return www;
        // A failed download gives null and is not cached, so a later call tries again.
        Sprite sprite = string.IsNullOrEmpty(www.error) ? Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.one * 0.5f) : null;
        if (sprite != null)
        {
            resourceCache[url] = sprite;
        }
        www.Dispose();
        www = null;
        if (callback != null)
        {
            callback(sprite);
        }
    }
    public static void SetBundle(AssetBundle bundle)
    {
        string name = string.Empty;
        string path = string.Empty;

        Object[] spriteArray = bundle.LoadAllAssets(typeof(Sprite));
        for (int i = 0, objectCount = spriteArray.Length; i < objectCount; ++i)
        {
            name = spriteArray[i].name;

            Debug.Log(name);

            // "Real" is tested first, so a name containing both words goes there. For example,
            // "Girl_01" is stored under "Sprites/Girls/Girl01/Girl_01", and names with neither
            // word are skipped.
            if (name.Contains("Real"))
            {
                path = string.Format("Sprites/Girls/Real/{0}", name);
                resourceCache[path] = spriteArray[i] as Sprite;
            }
            else if (name.Contains("Girl"))
            {
                path = string.Format("Sprites/Girls/{0}/{1}", name.Replace("_", string.Empty), name);
                resourceCache[path] = spriteArray[i] as Sprite;
            }
        }
    }

}
