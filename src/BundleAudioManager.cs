/*
 * A daemon that drives one sound AudioSource, one music AudioSource, and any extra GameAudioPlayer
 * components. The two sources are created lazily as child objects of the manager. To play
 * something, a method stores pitch and loop in shared fields and starts
 * AssetModel.Instance.GetAsset as a coroutine; its callback later applies those fields and plays
 * the clip. Fades are run frame by frame in Update from m_Fading, m_FadeTime and m_FadePack, and
 * FadeTo fades out before handing off to FadeIn. Sound and music volumes are read from PlayerPrefs
 * on first use and written back on every change, keyed by account ID.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

/// <summary>
/// 音效管理器
/// </summary>
public class BundleAudioManager : CDaemon<BundleAudioManager>
{	
	/// <summary>
	/// 音效管理器物件
	/// </summary>
	private GameObject m_ManagerObject;

    /// <summary>
	/// 實例
	/// </summary>
	private BundleAudioManager m_Instance = null;
	
	/// <summary>
	/// 音效聆聽者
	/// </summary>
	private AudioListener m_Listener = null;
	
	/// <summary>
	/// 音效播放器
	/// </summary>
	private GameObject m_SoundPlayer = null;
	
	/// <summary>
	/// 音效音量已读取（Mute情况下会为True）
	/// </summary>
	private bool m_SLoaded = false;

    /// <summary>
    /// Holds 0.5 only until the SoundVolume getter first replaces it with the stored value.
    /// </summary>
    private float m_SoundVolume = 0.5f;
    /// <summary>
    /// Suffix appended to the account ID to form the PlayerPrefs key for the sound volume.
    /// </summary>
    private string m_SoundKey = "CGameSound";
    /// <summary>
    /// Pitch and loop for the pending sound request; SoundAssetCallBack reads them when the asset
    /// arrives.
    /// </summary>
    private float m_SoundPitch = 1f;
	private bool m_SoundLoop = false;
	/// <summary>
	/// Every requested sound name, added once each no matter how often it is played.
	/// </summary>
	private List<string> m_SoundClipNames = new List<string>();
	/// <summary>
	/// Clip name the music callback will accept. It is cleared on stop, at the end of a fade-out,
	/// and when non-looping music stops on its own.
	/// </summary>
	public string PlayingMusicName = string.Empty;

	/// <summary>
	/// 音乐播放器
	/// </summary>
	private GameObject m_MusicPlayer = null;
	
	/// <summary>
	/// 音乐音量已读取
	/// </summary>
	private bool m_MLoaded = false;
	
	/// <summary>
	/// 混音音量
	/// </summary>
    private float m_MusicVolume = 1f;
    /// <summary>
    /// Suffix appended to the account ID to form the PlayerPrefs key for the music volume.
    /// </summary>
    private string m_MusicKey = "CGameMusic";
    private float m_MusicPitch = 1f;
	private bool m_MusicLoop = false;
	private List<string> m_MusicClipNames = new List<string>();
	/// <summary>
	/// True while a PlayMusic load is pending. It stops Update from clearing PlayingMusicName while
	/// the source is silent during the load.
	/// </summary>
	private bool m_MusicLoading = false;

	/// <summary>
	/// undefined means no fade is running; Update ignores all fade state while m_Fading has this
	/// value.
	/// </summary>
	enum FadeType
	{
		undefined = -1,
		FadeIn,
		FadeOut,
		FadeTo
	}
	/// <summary>
	/// Settings for the running fade. Update divides by duration, and FadeTo also stores the next
	/// clip, loop and pitch here for the FadeIn that follows.
	/// </summary>
	class FadePack
	{
		public FadePack(){Default();}
		public void Default()
		{
			duration = 1.0f;
			clipName = null;
			loop = false;
            pitch = 1f;
		}
        public string clipName;
        public bool loop;
        public float duration = 1f;
        public float pitch = 1f;

	}
	private FadeType m_Fading = FadeType.undefined;
	/// <summary>
	/// Absolute Time.time at which the current fade ends.
	/// </summary>
	private float m_FadeTime;
	/// <summary>
	/// Fade length handed from FadeIn to FadeInCallBack, so the timer can start only once the clip
	/// has loaded.
	/// </summary>
	private float m_FadeDuration;
	
	/// <summary>
	/// Last requested music name or path. FadeIn and FadeTo return early when asked for the same
	/// string again.
	/// </summary>
	private string m_NowPlayingMusic = string.Empty;
	private FadePack m_FadePack = new FadePack();

	/// <summary>
	/// 音效気器列表
	/// </summary>
	private List<GameAudioPlayer> m_AudioPlayerList = new List<GameAudioPlayer>();

    private ABAssetModel m_AssetModel = new ABAssetModel();
	
	/// <summary>
	/// Awake.
	/// </summary>
	void Awake()
	{
		// AddAudioPlayer, SoundAudio and MusicAudio all return null until this is set, and again
		// after OnDestroy clears it.
		m_Instance = this;		
		m_ManagerObject = gameObject;
		
		// Reading the three properties creates the listener and both audio sources now rather than
		// on first playback.
		_AdjustListeners();
	}
	
	/// <summary>
	/// Start
	/// </summary>
	void Start()
	{
	}
	
	/// <summary>
	/// Initialize
	/// </summary>
    public void Initialize()
	{
	}

	void OnDestroy()
	{
		if(m_SoundPlayer)
			Destroy(m_SoundPlayer);
		m_SoundPlayer = null;
		
		if(m_MusicPlayer)
			Destroy(m_MusicPlayer);
		m_MusicPlayer = null;

		foreach(GameAudioPlayer ap in m_AudioPlayerList)
			Destroy(ap.gameObject);

		m_Instance = null;

        MRelease.ClearAllObjectPoint(this);
	}
	
	/// <summary>
	/// 添加音效播放器
	/// </summary>
	/// <returns>
	/// 音效播放器
	/// </returns>
	public GameAudioPlayer AddAudioPlayer()
	{
		// Returns null before Awake or after OnDestroy.
		if(m_Instance == null)
			return null;

		// The component is added to the manager's own object and starts at the current sound
		// volume.
		GameAudioPlayer ap = m_ManagerObject.AddComponent<GameAudioPlayer>();
		m_AudioPlayerList.Add(ap);
		ap.Volume = m_SoundVolume;
		return ap;
	}
	
	/// <summary>
	/// 删除音效播放器
	/// </summary>
	/// <param name='ap'>
	/// 音效播放器
	/// </param>
	public void RemoveAudioPlayer(GameAudioPlayer ap)
	{
		if(ap == null)
			return;
		
		m_AudioPlayerList.Remove(ap);
		// Destroys only the component; the manager object stays.
		Destroy(ap);
	}
		
	//===================================
	// Sound Methods
	//===================================
	/// <summary>
	/// 是否静音
	/// </summary>
	public bool SoundMuted
	{
		// Only an exact 0 counts as muted.
		get { return SoundVolume == 0.0f; }
	}
	
	/// <summary>
	/// 静音设置
	/// </summary>
	public void MuteSound()
	{
		// The SoundVolume setter clamps the value, applies it to the sound source and saves it;
		// the loop then applies it to each extra player.
		SoundVolume = 0.0f;
		
		foreach(GameAudioPlayer ap in m_AudioPlayerList)
			ap.Volume = 0.0f;
	}
	
	/// <summary>
	/// 关闭静音
	/// </summary>
	public void UnMuteSound()
	{
		// Unmuting always restores full volume 1, not the volume set before muting.
		SoundVolume = 1.0f;
		
		foreach(GameAudioPlayer ap in m_AudioPlayerList)
			ap.Volume = 1.0f;
	}

	/// <summary>
	/// 播放音效
	/// </summary>
	/// <param name='clipName'>
	/// 音效文件名
	/// </param>
	public void PlaySound(string clipName)
	{
        // Uses normal pitch 1.
        PlaySound(clipName, 1f);
	}

    public void PlayMultiSound(string clipName)
    {
        PlayMultiSound(clipName, 1f);
    }
	
	/// <summary>
	/// 播放音效
	/// </summary>
	/// <param name='clipName'>
	/// 音效檔名称
	/// </param>
	/// <param name='pitch'>
	/// 音调
	/// </param>
	public void PlaySound(string clipName,float pitch)
	{
        // Null or empty names are ignored without loading anything.
        if (string.IsNullOrEmpty(clipName))
            return;
        if (SoundAudio != null && _IsAvailable())
        {
            if (!m_SoundClipNames.Contains(clipName))
                m_SoundClipNames.Add(clipName);
            // These shared fields are read only when the callback runs. If a second request is
            // made before the first load finishes, both callbacks use the later settings.
            m_SoundLoop = false;
            m_SoundPitch = pitch;
            // GetAsset runs as a coroutine and passes the loaded asset to SoundAssetCallBack once
            // it is ready.
            StartCoroutine(AssetModel.Instance.GetAsset(clipName, SoundAssetCallBack));
        }
	}

    public void PlayMultiSound(string clipName, float pitch)
    {
        if (string.IsNullOrEmpty(clipName))
            return;
        if (SoundAudio != null && _IsAvailable())
        {
            if (!m_SoundClipNames.Contains(clipName))
                m_SoundClipNames.Add(clipName);
            m_SoundLoop = false;
            m_SoundPitch = pitch;
            // MultiSoundAssetCallBack uses PlayClipAtPoint, so each sound plays on its own and
            // does not cut off the single sound source.
            StartCoroutine(AssetModel.Instance.GetAsset(clipName, MultiSoundAssetCallBack));
        }
    }
	
	/// <summary>
	/// 播放音效 and 是否回圈
	/// </summary>
	/// <param name='clipName'>
	/// 音效文件名
	/// </param>
	/// <param name='loop'>
	/// 是否循环
	/// </param>
	public void PlaySound(string clipName,bool loop)
	{
        if (string.IsNullOrEmpty(clipName))
            return;
        if (SoundAudio != null && _IsAvailable())
        {
            if (!m_SoundClipNames.Contains(clipName))
                m_SoundClipNames.Add(clipName);
            m_SoundLoop = loop;
            m_SoundPitch = 1f;
            // The loop variant always resets pitch to 1.
            StartCoroutine(AssetModel.Instance.GetAsset(clipName, SoundAssetCallBack));
		}
	}

	/// <summary>
	/// 停止音效
	/// </summary>
	public void StopSound()
	{
		// Stops only the single sound source; one-shots started by PlayMultiSound and the extra
		// GameAudioPlayers keep playing.
		if(SoundAudio)
			SoundAudio.Stop();
	}

    public void SoundAssetCallBack(Object asset)
    {
        // Returns silently if the asset is null or is not an AudioClip.
        AudioClip clip = (asset as AudioClip);
        if (clip == null)
            return;
        // There is only one sound source, so a new sound replaces whatever sound is currently
        // playing.
        AudioSource player = SoundAudio;
        player.pitch = m_SoundPitch;
        player.volume = SoundVolume;
        player.loop = m_SoundLoop;
        player.volume = SoundVolume;
        player.clip = clip;
        player.Play();
    }

    public void MultiSoundAssetCallBack(Object asset)
    {
        AudioClip clip = (asset as AudioClip);
        if (clip == null)
            return;
        // PlayClipAtPoint creates a temporary AudioSource at (0,0,-10) using the current
        // SoundVolume, and Unity removes it when the clip ends.
        AudioSource.PlayClipAtPoint(clip, new Vector3(0, 0, -10), SoundVolume);
    }

    public void UnloadSoundAssets()
    {
        // Detaches the clip so the sound source no longer holds a reference to it.
        SoundAudio.clip = null;
    }

	/// <summary>
	/// 是否静音
	/// </summary>
	public bool MusicMuted
	{
		get { return MusicVolume == 0.0f; }
        // Setting true stores volume 0, and setting false stores full volume 1.
        set { MusicVolume = value == true ? 0f : 1f; }
	}
	
	/// <summary>
	/// 静音
	/// </summary>
	public void MuteMusic()
	{
		MusicVolume = 0.0f;
	}
	
	/// <summary>
	/// 取消静音
	/// </summary>
    public void UnMuteMusic(float volume)
	{
        // The caller chooses the restored volume, and the MusicVolume setter clamps it to the
        // range 0..1.
        MusicVolume = volume;
	}

	/// <summary>
	/// 停止音乐
	/// </summary>
	public void StopMusic()
	{
		// Clearing both names lets a later FadeIn or FadeTo of the same clip go ahead instead of
		// being skipped as already playing.
		if(MusicAudio)
        {
			MusicAudio.Stop();
	        PlayingMusicName = string.Empty;
	        m_NowPlayingMusic = string.Empty;
        }
	}
	
	/// <summary>
	/// 暂停音乐
	/// </summary>
	public void PauseMusic()
	{
		// Pausing keeps the names. However, Update clears PlayingMusicName for a paused
		// non-looping clip, because isPlaying is then false.
		if(MusicAudio)
        {
			MusicAudio.Pause();
        }
	}

	/// <summary>
	/// 播放音乐
	/// </summary>
	/// <param name='fileName'>
	/// 音乐檔名
	/// </param>
	public void PlayMusic(string fileName)
	{
        // Defaults to looping at pitch 1.
        PlayMusic(fileName, true, 1f);
	}

	/// <summary>
	/// 播放音乐 and 回圈开关
	/// </summary>
	/// <param name='fileName'>
	/// 音乐檔名
	/// </param>
	/// <param name='loop'>
	/// 是否循环
	/// </param>
    public void PlayMusic(string fileName, bool loop)
	{
        PlayMusic(fileName, loop, 1f);
	}

    public void PlayMusic(string fileName, bool loop, float pitch)
    {
        // Both separators are handled, and empty segments are dropped. For example,
        // "Music/Battle/boss" gives "boss", and "Music/" gives "Music".
        char[] paths = { '\\', '/' };

        string[] files = fileName.Split(paths, System.StringSplitOptions.RemoveEmptyEntries);
        string fileOnly = (files.Length > 0 ? files[files.Length - 1] : string.Empty);
        // An empty path yields no segments, so nothing is loaded.
        if (string.IsNullOrEmpty(fileOnly))
            return;
        // Stores the full path, while PlayingMusicName below keeps only the last segment.
        m_NowPlayingMusic = fileName;
        if (MusicAudio != null && _IsAvailable())
        {
            if (!m_MusicClipNames.Contains(fileOnly))
                m_MusicClipNames.Add(fileOnly);
            // MusicAssetCallBack plays only a clip whose name matches this value. An older load
            // that finishes after a newer request is therefore dropped.
            PlayingMusicName = fileOnly;
            m_MusicPitch = pitch;
            m_MusicLoop = loop;
            // Set before the load starts so Update cannot clear PlayingMusicName while the source
            // waits.
            m_MusicLoading = true;
            // GetAsset receives the full path, not the stripped name.
            StartCoroutine(AssetModel.Instance.GetAsset(fileName, MusicAssetCallBack));
        }
    }

    public void PlayMusic(Object asset)
    {
        PlayMusic(asset, true, 1f);
    }

    public void PlayMusic(Object asset, bool loop)
    {
        PlayMusic(asset, loop, 1f);
    }

    /// <summary>
    /// Plays an already loaded asset directly, with no load. PlayingMusicName is set to asset.name
    /// so the callback's name check passes; m_NowPlayingMusic is left unchanged.
    /// </summary>
    public void PlayMusic(Object asset, bool loop, float pitch)
    {
        if (asset == null)
            return;
        if (MusicAudio != null && _IsAvailable())
        {
            PlayingMusicName = asset.name;
            m_MusicPitch = pitch;
            m_MusicLoop = loop;
            MusicAssetCallBack(asset);
        }
    }

    public void MusicAssetCallBack(Object asset)
    {
        // The loading flag is cleared even when the clip is rejected below.
        m_MusicLoading = false;
        AudioClip clip = (asset as AudioClip);
        // Rejects null or non-clip assets, and clips that are no longer the latest music request.
        if (clip == null || clip.name != PlayingMusicName)
            return;
        AudioSource player = MusicAudio;
        player.pitch = m_MusicPitch;
        player.loop = m_MusicLoop;
        player.clip = clip;
        // Sets the full music volume, but a fade still running will overwrite it from Update on
        // each frame until the fade ends.
        player.volume = MusicVolume;
        player.Play();
    }

	/// <summary>
	/// 淡入音乐
	/// </summary>
	/// <param name='duration'>
	/// 淡入時間
	/// </param>
	/// <param name='clipName'>
	/// 音乐檔名
	/// </param>
    public void FadeIn(float duration, string clipName)
	{
        // Defaults to looping at pitch 1.
        FadeIn(duration, clipName, true, 1f);
	}

	/// <summary>
	/// 淡入音乐 and 是否回圈開關
	/// </summary>
	/// <param name='duration'>
	/// 淡入時間
	/// </param>
	/// <param name='clipName'>
	/// 音乐檔名
	/// </param>
	/// <param name='loop'>
	/// 回圈開關
	/// </param>
    public void FadeIn(float duration, string clipName, bool loop)
	{
        FadeIn(duration, clipName, loop, 1f);
    }

    public void FadeIn(float duration, string clipName, bool loop, float pitch)
    {
        // Skips null or empty names, and exact repeats of the current request, so calling again
        // during a load does nothing.
        if (string.IsNullOrEmpty(clipName) || NowPlayingMusic == clipName)
            return;
        m_NowPlayingMusic = clipName;

        // A zero or negative duration plays at once instead. This also keeps Update from dividing
        // by a zero fade duration.
        if (duration <= 0.0f)
        {
            PlayMusic(clipName, loop, pitch);

            return;
        }

        if (MusicAudio != null && _IsAvailable())
        {
            if (!m_MusicClipNames.Contains(clipName))
                m_MusicClipNames.Add(clipName);

            // The name is used as given, without the path stripping PlayMusic does, and
            // FadeInCallBack does not check it.
            PlayingMusicName = clipName;
			m_MusicLoop = loop;
			m_MusicPitch = pitch;
			
            // FadeInCallBack reads this when the clip arrives.
            m_FadeDuration = duration;
            StartCoroutine(AssetModel.Instance.GetAsset(clipName, FadeInCallBack));
        }
    }

    public void FadeInCallBack(Object asset)
    {
        AudioClip clip = (asset as AudioClip);

        if (clip == null)
            return;

        AudioSource player = MusicAudio;

        // Stops the current music and restarts the source at volume 0; Update then raises the
        // volume over the fade.
        player.Stop();
        player.pitch = m_MusicPitch;
        player.loop = m_MusicLoop;
        player.clip = clip;
        player.volume = 0f;
        // The timer starts when the clip has loaded, so load time does not shorten the fade. For
        // example, a duration of 2 at Time.time 10 ends at 12.
        m_FadeTime = Time.time + m_FadeDuration;
        m_Fading = FadeType.FadeIn;
        // Default clears the FadeTo fields; a fade-in uses only duration.
        m_FadePack.Default();
        m_FadePack.duration = m_FadeDuration;
        player.Play();
    }
	
	/// <summary>
	/// 淡出音乐
	/// </summary>
	/// <param name='duration'>
	/// 淡出時間
	/// </param>
	public void FadeOut(float duration)
	{
        if (MusicAudio != null && _IsAvailable())
		{
            // Does nothing if no music is playing.
            if (!MusicAudio.isPlaying)
                return;
            AudioSource player = MusicAudio;
			
			// Only sets up the timer. Update lowers the volume over the duration, then stops the
			// source and clears both names.
			m_FadeTime = duration + Time.time;
            m_Fading = FadeType.FadeOut;
			m_FadePack.Default();
			m_FadePack.duration = duration;
		}
	}

	/// <summary>
	/// 同FadeIn
	/// </summary>
	/// <param name='duration'>
	/// FadeInTime
	/// </param>
	/// <param name='clipName'>
	/// FileName
	/// </param>
	public void FadeTo(float duration, string clipName)
	{
        FadeTo(duration, clipName, true, 1f);
	}

	/// <summary>
	/// 同FadeIn
	/// </summary>
	/// <param name='duration'>
	/// FadeInTime
	/// </param>
	/// <param name='clipName'>
	/// FileName
	/// </param>
	/// <param name='loop'>
	/// loop
	/// </param>
	public void FadeTo(float duration, string clipName, bool loop)
	{
        FadeTo(duration, clipName, loop, 1f);
	}

	/// <summary>
	/// 同FadeIn
	/// </summary>
	/// <param name='duration'>
	/// FadeInTime
	/// </param>
	/// <param name='clipName'>
	/// FileName
	/// </param>
	/// <param name='loop'>
	/// loop
	/// </param>
	public void FadeTo(float duration, string clipName, bool loop, float pitch)
	{
		// Same skip rule as FadeIn: null or empty names and exact repeats return at once.
		if(string.IsNullOrEmpty(clipName) || NowPlayingMusic == clipName)
			return;

        if (MusicAudio != null && _IsAvailable())
		{
            if (!m_MusicClipNames.Contains(clipName))
                m_MusicClipNames.Add(clipName);
			
            // With nothing playing there is nothing to fade out, so it goes straight to a fade-in.
            if (!MusicAudio.isPlaying)
            {
                FadeIn(duration, clipName, loop, pitch);
                return;
            }

            AudioSource player = MusicAudio;

            // Saved for Update, which calls FadeIn with these values when the fade-out ends. A
            // full FadeTo therefore takes one duration to fade out, then the load, then one
            // duration to fade in.
            m_FadePack.pitch = pitch;
			m_FadePack.loop = loop;
			m_FadePack.clipName = clipName;
            m_FadePack.duration = duration;
			// m_NowPlayingMusic is not changed here, so another FadeTo during the fade-out
			// restarts the timer and replaces the queued clip.
			m_FadeTime = duration + Time.time;
			m_Fading = FadeType.FadeTo;
		}	
	}

    public void UnloadMusicAssets()
    {
        MusicAudio.clip = null;
    }
	
	/// <summary>
	/// 刷新函数
	/// </summary>
	void Update()
	{
		if(m_Fading != FadeType.undefined)
		{
			// The fade is still running while its end time lies in the future.
			if(m_FadeTime > Time.time)
			{
				// vol is the fraction of the fade still left. With duration 2 and 0.5 s gone, vol
				// is 0.75: a fade-out plays at 0.75 × MusicVolume, and a fade-in at 0.25 ×
				// MusicVolume.
				float vol = (m_FadeTime - Time.time) / m_FadePack.duration;
				if(m_Fading == FadeType.FadeIn)
					vol = 1f - vol;

				if(MusicAudio != null)
					MusicAudio.volume = MusicVolume * vol;
			}
			else
			{
				if(m_Fading == FadeType.FadeIn)
					m_Fading = FadeType.undefined;

				// A finished fade-out stops the music, clears both names, and restores the full
				// volume for the next playback.
				if(m_Fading == FadeType.FadeOut)
				{
					m_Fading = FadeType.undefined;
					MusicAudio.Stop();
                    PlayingMusicName = string.Empty;
                    m_NowPlayingMusic = string.Empty;
                    MusicAudio.volume = MusicVolume;
				}
				else if(m_Fading == FadeType.FadeTo)
				{
					// The state is reset before FadeIn, so FadeInCallBack can later set its own
					// FadeIn state.
					m_Fading = FadeType.undefined;
                    FadeIn(m_FadePack.duration, m_FadePack.clipName, m_FadePack.loop, m_FadePack.pitch);
				}
			}
		}

        // Clears the name when a non-looping clip has ended on its own. This is skipped while a
        // load is pending, because the source is silent then.
        if (!m_MusicLoading && MusicAudio != null && !MusicAudio.loop && !MusicAudio.isPlaying)
            PlayingMusicName = string.Empty;
	}


	
	//===================================
	// Helper methods
	//===================================
	
	/// <summary>
	/// 调整聆听者
	/// </summary>
	private void _AdjustListeners()
	{
		// The property reads are done for their side effect: each getter creates its object on
		// first access.
		if(Listener)
		{
		}
		if(SoundAudio)
		{
		}
		if(MusicAudio)
		{
		}
	}
	
	/// <summary>
	/// 是否可以播放
	/// </summary>
	/// <returns>
	/// 音效播放器
	/// </returns>
	private bool _IsAvailable()
	{
        // Always true, so the availability check in every play method passes.
        return true;
	}

	/// <summary>
	/// 聆听者
	/// </summary>
	public AudioListener Listener
	{
		get
		{
            
			// The lookup runs once and the result is cached.
			if ( m_Listener == null )
			{
				// If a listener already exists, the manager moves to its position. Otherwise a new
				// listener is added to the manager's own object.
				m_Listener = Object.FindObjectOfType(typeof(AudioListener)) as AudioListener;
				
				// *** you must have at least one in your scene (if not, add it) and move with it
				if(m_Listener != null)
					m_Instance.gameObject.transform.position = m_Listener.transform.position;
				else
					m_Listener = m_Instance.gameObject.AddComponent<AudioListener>();
			}
			
			return m_Listener;
		}
	}

	/// <summary>
	/// SFX音量
	/// </summary>
	public float SoundVolume
	{
		get
		{
            // The first read loads the value stored under the account ID plus m_SoundKey, or 0.5
            // if none is stored. This needs GameApp.Instance.SelfData to be available.
            if (!m_SLoaded)
            {
                m_SLoaded = true;
                m_SoundVolume = PlayerPrefs.GetFloat(GameApp.Instance.SelfData.AccountID + m_SoundKey, 0.5f);
            }
			return m_SoundVolume;
		}
		set
		{
            // The comparison uses the unclamped input. Setting 1.5 when 1 is stored therefore
            // still clamps to 1 and writes it again.
            if (m_SoundVolume == value)
                return;
		    // Marks the value as loaded so a later getter call does not overwrite it with the
		    // stored value.
		    m_SLoaded = true;
            float lastValue = value;
            if (lastValue < 0)
                lastValue = 0;
            if (lastValue > 1)
                lastValue = 1;
            m_SoundVolume = lastValue;
            // Reading SoundAudio creates the sound source if it does not exist yet.
            SoundAudio.volume = m_SoundVolume;
			// Written to PlayerPrefs here; OnApplicationPause flushes it to disk.
			PlayerPrefs.SetFloat(GameApp.Instance.SelfData.AccountID + m_SoundKey,m_SoundVolume);
		}
	}
	
	/// <summary>
	/// 音效播放器
	/// </summary>
	private AudioSource SoundAudio
	{
		get
		{
            // Returns null before Awake or after OnDestroy.
            if (m_Instance == null)
                return null;
			if(m_SoundPlayer == null)
			{
				// Created on first use as a child at local zero, so it follows the manager, which
				// moves to the listener's position.
				m_SoundPlayer = new GameObject( "_ManagerSoundPlayer" );
				m_SoundPlayer.transform.parent = m_Instance.gameObject.transform;
				m_SoundPlayer.transform.localPosition = Vector3.zero;
				//keep reference to slot player
                m_SoundPlayer.AddComponent<AudioSource>();
                m_SoundPlayer.audio.volume = MusicVolume;
				DontDestroyOnLoad(m_SoundPlayer);
			}

            if (m_SoundPlayer == null)
                return null;

            // The legacy audio shortcut returns the AudioSource added when the object was created.
            return m_SoundPlayer.audio;
		}
	}
	
	/// <summary>
	/// 音乐音量
	/// </summary>
	public float MusicVolume
	{
		get
		{
            // The first read replaces the field's starting value of 1 with the value stored under
            // the account ID plus m_MusicKey, or 0.5 if none is stored.
            if (!m_MLoaded)
            {
                m_MLoaded = true;
                m_MusicVolume = PlayerPrefs.GetFloat(GameApp.Instance.SelfData.AccountID + m_MusicKey, 0.5f);
            }
			return m_MusicVolume;
		}
		set
		{
            if (m_MusicVolume == value)
                return;
			m_MLoaded = true;
            float lastValue = value;
            if (lastValue < 0)
                lastValue = 0;
            if (lastValue > 1)
                lastValue = 1;
            m_MusicVolume = lastValue;
            // Applied directly to the source. During a fade, Update recomputes the volume from
            // this new value on the next frame.
            MusicAudio.volume = m_MusicVolume;
            PlayerPrefs.SetFloat(GameApp.Instance.SelfData.AccountID + m_MusicKey, m_MusicVolume);
		}
	}
	
	/// <summary>
	/// 音乐播放器
	/// </summary>
	private AudioSource MusicAudio
	{
		get
		{
            if (m_Instance == null)
                return null;
			if(m_MusicPlayer == null)
			{
				// Created on first use as a child at local zero, parented like the sound player.
				m_MusicPlayer = new GameObject( "_ManagerMusicPlayer" );
				m_MusicPlayer.transform.parent = m_Instance.gameObject.transform;
				m_MusicPlayer.transform.localPosition = Vector3.zero;
				m_MusicPlayer.AddComponent<AudioSource>();
	            // Reading MusicVolume here may trigger its PlayerPrefs load.
	            m_MusicPlayer.audio.volume = MusicVolume;
				DontDestroyOnLoad(m_MusicPlayer);
			}
			
            if (m_MusicPlayer == null)
                return null;

            return m_MusicPlayer.audio;
		}
	}

    void OnApplicationPause()
    {
        // Flushes the volumes that the setters wrote with SetFloat.
        PlayerPrefs.Save();
    }
	/// <summary>
	/// 当前播放音乐名称
	/// </summary>
	public string NowPlayingMusic
	{
		// Holds a full path after PlayMusic, but the bare clip name after FadeIn.
		get{return m_NowPlayingMusic;}
	}

    public bool IsMusicPlaying
    {
        get { return MusicAudio.isPlaying;}
    }
}
