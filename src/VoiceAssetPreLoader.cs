/*
 * Preloads voice assets in the background. Callers queue asset names, and Update starts at most
 * one AssetModel load every 0.4 seconds while fewer than five loads are in flight; the finish
 * callback counts each load back down. The queue only grows, and m_CurIndex marks how far into it
 * loading has started.
 */
using UnityEngine;
using System.Collections.Generic;

public class VoiceAssetPreLoader : MonoBehaviour {

	// Update is called once per frame
	void Update () {

        m_LoadTimer += Time.deltaTime;
        if(m_LoadTimer >= 0.4f) {
            _LoadOnce();
            m_LoadTimer = 0.0f;
        }
	}

    void _OnLoadFinishLoad(UnityEngine.Object asset) {
        // Pairs with the increment in _LoadOnce; five unfinished loads pause the queue until one
        // completes.
        --m_LoadCount;
    }

    void _LoadOnce() {

        if(m_LoadingList.Count == 0)
        {
            return;
        }

        //spamCd
        if( m_LoadCount >= 5 ) { return; }

        // Whatever remains, loadCnt ends up as 1. For example, with 10 names and m_CurIndex at 3,
        // 7 remain and loadCnt is clamped to 1.
        if(m_CurIndex < m_LoadingList.Count)
        {
            int totalLighting = (m_LoadingList.Count - m_CurIndex);
            int loadCnt = totalLighting;

            if(totalLighting > 1)
                loadCnt = 1;

            for(int i = 0; i < loadCnt; ++i ) 
                StartCoroutine(AssetModel.Instance.GetAsset(m_LoadingList[(m_CurIndex + i)], _OnLoadFinishLoad));

            m_CurIndex += loadCnt;
            m_LoadCount += loadCnt;
        }
    }

    public void StartLoadIdolIntroduce(int idolID) {
        m_LoadingList.Add( (idolID.ToString() + "-Introduce") );
        m_LoadingList.Add( (idolID.ToString() + "-Hello") );
        m_LoadingList.Add( (idolID.ToString() + "-Hello02") );
        m_LoadingList.Add( (idolID.ToString() + "-Hello03") );
        m_LoadingList.Add( (idolID.ToString() + "-Hello04") );
        m_LoadingList.Add( (idolID.ToString() + "-Hello05") );
    }

    public void StartLoadAllVoice() {

        // Queues every voice name from each CallTable row, then adds names built from each row
        // key. Names are never deduplicated, so calling this twice queues everything twice.
        foreach(var itr in CommonData.Instance.CallTable.Data) {

            var offVoiceList = CommonData.Instance.CallTable.Get_VoiceList(itr.Key);
            for (int i = 0; i < offVoiceList.Count; ++i )
            {
                m_LoadingList.Add(offVoiceList[i]);
            }
        }

        foreach(var itr in CommonData.Instance.CallTable.Data) {
            m_LoadingList.Add( (itr.Key.ToString() + "-Introduce") );
            m_LoadingList.Add( (itr.Key.ToString() + "-Thank") );
            m_LoadingList.Add( (itr.Key.ToString() + "-Thank") );
        }
    }

    //member var
    int m_CurIndex;
    List<string> m_LoadingList = new List<string>();
    float m_LoadTimer;
    int m_LoadCount;

    //
    // Singleton
    //
    static VoiceAssetPreLoader s_Instance = null;
    static public VoiceAssetPreLoader Instance
    {
        get
        {
            if (s_Instance != null)
                return s_Instance;

            // Falls back to the first VoiceAssetPreLoader found in the scene and caches it;
            // returns null when none exists.
            VoiceAssetPreLoader[] objs = FindObjectsOfType(typeof(VoiceAssetPreLoader)) as VoiceAssetPreLoader[];
            if (objs.Length == 0)
            {
                return null;
            }

            s_Instance = objs[0];
            return s_Instance;
        }
    }    
}
