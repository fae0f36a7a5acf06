using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of assets loaded by path and kept in CachedAssetMap until UnloadAllAsset. An asset that
/// the scene's AssetModel maps to a bundle is loaded through AssetModel's bundle download;
/// any other is Resources.Load of its path (e.g. "Table/UI_content" gives the TextAsset of
/// Resources/Table/UI_content.txt).
/// </summary>
public class ABAssetModel
{
    /// <summary>
    /// The hooks of an InceptTask. index is the task's number in this model; progress runs from
    /// 0 to 1 as the items arrive.
    /// </summary>
    public class Listener
    {
        public System.Action<int> onLoadComplete;
        public System.Action<int, string> onLoadError;
        public System.Action<int, float> onLoadProgress;
    }

    private Dictionary<string, Object> m_CachedAssetMap = new Dictionary<string, Object>();
    private int m_WorkerCount = 5;
    private int m_TaskCount = 0;

    public Dictionary<string, Object> CachedAssetMap
    {
        get { return m_CachedAssetMap; }
    }

    /// <summary>
    /// How many items of a task load in the same frame.
    /// </summary>
    public int WorkerCount
    {
        get { return m_WorkerCount; }
        set { m_WorkerCount = value; }
    }

    /// <summary>
    /// The cached asset, or else Resources.Load of name; null when there is none. A bundle asset
    /// is only there once InceptTask or the callback form has loaded it.
    /// </summary>
    public Object GetAsset(string name)
    {
        Object asset;
        if (m_CachedAssetMap.TryGetValue(name, out asset))
        {
            return asset;
        }

        asset = Resources.Load(name);
        if (asset != null)
        {
            m_CachedAssetMap.Add(name, asset);
        }
        return asset;
    }

    /// <summary>
    /// Hands the asset (null when there is none) to callback: at once unless it has to come from a
    /// bundle, then when the bundle has arrived.
    /// </summary>
    public void GetAsset(string name, AssetModel.OnAssetLoaded callback)
    {
        if (!m_CachedAssetMap.ContainsKey(name) && _InBundle(name))
        {
            AssetModel.Instance.StartCoroutine(AssetModel.Instance.GetAsset(name, delegate(Object asset)
            {
                if (asset != null && !m_CachedAssetMap.ContainsKey(name))
                {
                    m_CachedAssetMap.Add(name, asset);
                }
                callback(asset);
            }));
            return;
        }
        callback(GetAsset(name));
    }

    /// <summary>
    /// Loads every name into CachedAssetMap, WorkerCount a frame from the next frame on (at once
    /// when the scene has no AssetModel to run it), calling onLoadProgress after each item,
    /// onLoadError for a name with no asset, and onLoadComplete once all have come.
    /// </summary>
    public void InceptTask(List<string> names, Listener listener)
    {
        int index = m_TaskCount++;
        if (AssetModel.Instance != null)
        {
            AssetModel.Instance.StartCoroutine(_RunTask(index, names, listener));
        }
        else
        {
            IEnumerator task = _RunTask(index, names, listener);
            while (task.MoveNext())
            {
            }
        }
    }

    /// <summary>
    /// Forgets every cached asset; with unloadAllLoadedObjects the assets themselves are unloaded
    /// too, as AssetBundle.Unload(true) does.
    /// </summary>
    public void UnloadAllAsset(bool unloadAllLoadedObjects)
    {
        if (unloadAllLoadedObjects)
        {
            foreach (Object asset in m_CachedAssetMap.Values)
            {
                Resources.UnloadAsset(asset);
            }
        }
        m_CachedAssetMap.Clear();
    }

    private IEnumerator _RunTask(int index, List<string> names, Listener listener)
    {
        int loaded = 0;
        int started = 0;
        while (loaded < names.Count)
        {
            yield return null;
            for (int i = 0; i < m_WorkerCount && started < names.Count; ++i)
            {
                string name = names[started++];
                GetAsset(name, delegate(Object asset)
                {
                    ++loaded;
                    if (asset == null && listener.onLoadError != null)
                    {
                        listener.onLoadError(index, "No asset " + name);
                    }
                    if (listener.onLoadProgress != null)
                    {
                        listener.onLoadProgress(index, (float)loaded / names.Count);
                    }
                });
            }
        }

        if (listener.onLoadComplete != null)
        {
            listener.onLoadComplete(index);
        }
    }

    private bool _InBundle(string name)
    {
        return AssetModel.Instance != null && AssetModel.Instance.assetToBundleMap.ContainsKey(name);
    }
}
