/*
 * Plays sound clips through one AudioSource on this component's own object and looks clips up
 * synchronously through the ABFMainController on that object. In queue mode, requests made while a
 * clip is playing wait in a list, and LateUpdate releases one of them every QueuePlayGap seconds.
 * Otherwise, OnceAtTime decides whether a request for a busy source is skipped or replaces the
 * current clip. Volume and Loop are applied to the source at once and reused on every play.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * 音效播放类
 */
public class GameAudioPlayer : MonoBehaviour
{
    private float m_Volume = 1f;
    private string m_PlayerName = "_Player";
    private GameObject m_PlayerObj;
    private AudioListener m_Listener;
    private AudioSource m_AudioSource;

    private bool m_Loop;
    /// <summary>
    /// When set and not queuing, requests are dropped while the source is playing.
    /// </summary>
    public bool OnceAtTime;
    public bool QueuePlay;
    private float m_QueuePlayTime;
    /// <summary>
    /// Seconds to wait between releases of queued requests.
    /// </summary>
    public float QueuePlayGap = 0.5f;



	/// <summary>
	/// _AdjustPlayer points m_PlayerObj at this object, so Audio adds the source here instead of on
	/// a new object.
	/// </summary>
	void Awake()
	{
        _pMainController = GetComponent<ABFMainController>();
        _AdjustPlayer();
        m_QueuedSounds = new List<QueuedSound>();
	}

    void OnDestroy()
    {
        m_PlayerObj = null;
        // A null list makes LateUpdate return early.
        m_QueuedSounds = null;
        Destroy(m_AudioSource);
        MRelease.ClearAllObjectPoint(this);
    }
	
	void LateUpdate()
	{
        if (QueuePlay == false || m_QueuedSounds == null || m_QueuedSounds.Count == 0)
            return;
        // Example with a gap of 0.5: three requests made while playing at t=10 set the timer once,
        // to 10.5. The first plays after 10.5, the second after 11.0 and the last after 11.5.
        if (Time.time > m_QueuePlayTime)
        {
            QueuedSound sound = m_QueuedSounds[0];
            m_QueuedSounds.RemoveAt(0);
            if (m_QueuedSounds.Count > 0) m_QueuePlayTime = Time.time + QueuePlayGap;
            _ReleaseQueueSound(sound);
        }
	}

    public AudioSource PlayAudio(string clipName)
    {
        return PlayAudio(clipName, 1f);
    }
    public AudioSource PlayAudio(string clipName, float pitch)
    {
        if (Audio != null)
        {
            // Requests are queued only while the source is playing; the first one queued starts
            // the gap timer.
            if (QueuePlay)
            {
                if (Audio.isPlaying)
                {
                    QueuedSound sound;
                    sound.clipName = clipName;
                    sound.pitch = pitch;
                    m_QueuedSounds.Add(sound);
                    if (m_QueuedSounds.Count == 1)
                    {
                        m_QueuePlayTime = Time.time + QueuePlayGap;
                    }
                    return null;
                }

                UnityEngine.AudioClip clip = _pMainController.AssetModelObj.GetAsset(clipName) as UnityEngine.AudioClip;
                if (clip == null) return null;

                AudioSource audioSource = Audio;
                if (audioSource == null) return null;

                audioSource.pitch = pitch;
                audioSource.loop = m_Loop;
                audioSource.clip = clip;
                audioSource.volume = m_Volume;
                audioSource.Play();

                return audioSource;
            }
            else
            {
                // Without OnceAtTime, a new clip replaces the one that is playing.
                if (OnceAtTime == false || Audio.isPlaying == false)
                {
                    UnityEngine.AudioClip clip = _pMainController.AssetModelObj.GetAsset(clipName) as UnityEngine.AudioClip;
                    if (clip == null) return null;

                    AudioSource audioSource = Audio;
                    if (audioSource == null) return null;
                    audioSource.pitch = pitch;
                    audioSource.loop = m_Loop;
                    audioSource.clip = clip;
                    audioSource.volume = m_Volume;

                    audioSource.Play();
                    return audioSource;
                }
            }
        }
        return null;
    }

    struct QueuedSound
    {
        public string clipName;
        public float pitch;
    }

    private List<QueuedSound> m_QueuedSounds;
    private ABFMainController _pMainController;

    AudioSource _ReleaseQueueSound(QueuedSound _QueuedSound)
    {
        string clipName = _QueuedSound.clipName;
        float pitch = _QueuedSound.pitch;

        UnityEngine.AudioClip clip = _pMainController.AssetModelObj.GetAsset(clipName) as UnityEngine.AudioClip;
        if (clip == null) return null;

        AudioSource audioSource = Audio;
        if (audioSource == null) return null;

        audioSource.pitch = pitch;
        audioSource.loop = m_Loop;
        audioSource.volume = m_Volume;
        // If the source is still playing, the clip is layered on top with PlayOneShot and the
        // current clip is kept; otherwise it becomes the source's clip.
        if (Audio.isPlaying)
        {
            audioSource.PlayOneShot(clip);
        }
        else
        {
            audioSource.clip = clip;
            audioSource.Play();
        }

        return audioSource;
    }

	private void _AdjustPlayer() 
	{
		m_PlayerObj = this.gameObject;
        if (Listener)
        {
        }

        if (Audio)
        {
        }
    }

    public float Volume
    {
        get
        {
            return m_Volume;
        }
        set
        {
            // Equality is checked before clamping to 0..1.
            if (m_Volume == value)
                return;
            float val = value;
            if (val < 0f) val = 0f;
            if (val > 1f) val = 1f;

            m_Volume = val;
            if (Audio)
            {
                Audio.volume = m_Volume;
            }
        }
    }

    public bool Loop
    {
        get
        {
            return m_Loop;
        }
        set
        {
            m_Loop = value;
            if (Audio)
            {
                Audio.loop = m_Loop;
            }
        }
    }

    private AudioListener Listener
    {
        get
        {
            if (m_Listener == null)
            {
                m_Listener = FindObjectOfType(typeof(AudioListener)) as AudioListener;
            }

            return m_Listener;
        }
    }

    public AudioSource Audio
    {
        get
        {
            // A new persistent object is made only when m_PlayerObj is null; after that the source
            // is added once and reused.
            if (m_PlayerObj == null)
            {
                m_PlayerObj = new GameObject(m_PlayerName);
                DontDestroyOnLoad(m_PlayerObj);
            }

            if (m_PlayerObj == null)
                return null;

            if (m_AudioSource == null)
            {
                m_AudioSource = m_PlayerObj.AddComponent<AudioSource>();
            }

            return m_AudioSource;
        }
    }
}
