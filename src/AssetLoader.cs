/*
 * Downloaded prefabs are kept in a dictionary keyed by asset name, which survives scene changes
 * because Awake marks the object DontDestroyOnLoad. DownloadAsset is a coroutine that callers
 * start with StartCoroutine: it fetches packUrl plus the bundle name and, for prefabs, stores the
 * named GameObject. GetAsset then returns that stored object, or null for a name that was never
 * stored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads the content packs and keeps each pack's prefab by asset name for the game screens.
/// It outlives the loading scene.
/// </summary>
public class AssetLoader : MonoBehaviour
{
    /// <summary>
    /// Bundle names are appended directly, so this must end with the path separator.
    /// </summary>
    public string packUrl = "http://games.example/assets/";

    private readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();
    private static AssetLoader assetLoader;

    public static AssetLoader Instance
    {
        get
        {
            if (assetLoader == null)
            {
                assetLoader = FindObjectOfType<AssetLoader>();
            }
            return assetLoader;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public IEnumerator DownloadAsset(string bundleName, string assetName, bool isPrefab)
    {
        WWW www = new WWW(packUrl + bundleName);
        yield return www;
        // A failed download stores nothing, so GetAsset keeps returning null (or an older entry)
        // for that name.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("download of " + bundleName + " failed: " + www.error);
            yield break;
        }
        if (isPrefab)
        {
            // The indexer replaces any earlier entry with the same name; when isPrefab is false,
            // the bundle is fetched but nothing is kept.
            assets[assetName] = www.assetBundle.LoadAsset<GameObject>(assetName);
        }
    }

    public GameObject GetAsset(string assetName)
    {
        GameObject asset;
        // TryGetValue leaves asset null when the name is missing, so no exception reaches the
        // caller.
        assets.TryGetValue(assetName, out asset);
        return asset;
    }
}
