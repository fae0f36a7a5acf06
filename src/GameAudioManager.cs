/*
 * Plays background music and sound effects through two AudioSource children of one persistent
 * manager object, created on demand, with all state in static fields. Play and fade requests store
 * name, pitch and loop in statics, ask the asset model for the clip, and the matching callback
 * applies those statics when the clip arrives. FadeIn, FadeOut and FadeTo only set a fade type, an
 * end time and a duration; Update scales the music volume every frame until that time passes, then
 * ends the fade, stops the music or chains into FadeIn. Volumes are clamped to 0..1 and saved in
 * PlayerPrefs per account.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 音乐管理，播放背景音乐和音效
/// </summary>
public class GameAudioManager : MonoBehaviour
{
    /// <summary>
    /// Last path segment of the current music request. MusicAssetCallBack drops any clip whose name
    /// differs from it. It is cleared on stop, at the end of a fade-out and when non-looping music
    /// finishes.
    /// </summary>
    public static string PlayingMusicName = string.Empty;

    /// <summary>
    /// Settings for a pending fade. Update divides by duration for every fade type. The clip fields
    /// are filled only by FadeTo, for the FadeIn that follows its fade-out.
    /// </summary>
    class FadePack
    {
        public FadePack()
        {
            Default();
        }
        /// <summary>
        /// Resets to one second, no clip, no loop and normal pitch. Fade starters call it before
        /// setting duration, so leftovers from an earlier FadeTo are cleared.
        /// </summary>
        public void Default()
        {
            duration = 1;
            clipName = null;
            loop = false;
            pitch = 1f;
        }
        public string clipName;
        public bool loop;
        public float duration = 1f;
        public float pitch = 1f;
    }

    private static GameAudioManager m_Instance;
    /// <summary>
    /// Keeps its value after OnDestroy clears m_Instance. Instance builds a new object only when
    /// this also reads as null, which Unity's null check reports once the object is destroyed.
    /// </summary>
    private static GameObject m_ManagerObject = null;

    private static AudioListener m_Listener = null;
    private static ABAssetModel m_AssetModel = new ABAssetModel();

    /// <summary>
    /// Registers this component as the shared instance, then creates the listener and both sources
    /// through _AdjustListeners.
    /// </summary>
    private void Awake()
    {
        m_Instance = this;

        m_ManagerObject = this.gameObject;
        _AdjustListeners();
    }

    #region Unity声音

    /// <summary>
    /// On first use with no manager object, creates a persistent object and adds this component.
    /// AddComponent runs Awake at once, so m_Instance is set before the return. If the object
    /// exists but m_Instance is null, null is returned.
    /// </summary>
    public static GameAudioManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                if (m_ManagerObject == null)
                {
                    m_ManagerObject = new GameObject("_CGameAudioManager");
                    DontDestroyOnLoad(m_ManagerObject);

                    m_ManagerObject.AddComponent<GameAudioManager>();
                }
            }

            return m_Instance;
        }
    }

    /// <summary>
    /// 获取声音接收器，场景中没有时自动添加一个
    /// </summary>
    public static AudioListener Listener
    {
        get
        {
            if (m_Listener == null)
            {
                // Any listener already in the scene is used, and the manager object is moved to
                // it. Both players sit at local zero under the manager, so they end up at the
                // listener's position.
                m_Listener = FindObjectOfType(typeof(AudioListener)) as AudioListener;
                if (m_Listener != null)
                {
                    GameAudioManager.Instance.gameObject.transform.position = m_Listener.transform.position;
                }
                else
                {
                    // With no listener in the scene, one is added to the manager object itself.
                    m_Listener = m_Instance.gameObject.AddComponent<AudioListener>();
                }
            }

            return m_Listener;
        }
    }

    #endregion Unity声音

    #region 音效的基本功能及设置

    /// <summary>
    /// Players created by AddAudioPlayer. MuteSound and UnMuteSound set the volume on each one, and
    /// OnDestroy destroys their objects.
    /// </summary>
    private static List<GameAudioPlayer> m_AudioPlayerList = new List<GameAudioPlayer>();

    /// <summary>
    /// Adds a player component to the manager object and registers it, starting at the current
    /// m_SoundVolume. Returns null when no manager instance exists.
    /// </summary>
    public static GameAudioPlayer AddAudioPlayer()
    {
        if (GameAudioManager.Instance == null)
            return null;
        GameAudioPlayer apl = m_ManagerObject.AddComponent<GameAudioPlayer>();
        m_AudioPlayerList.Add(apl);
        apl.Volume = m_SoundVolume;
        return apl;
    }

    public static void RemoveAudioPlayer(GameAudioPlayer ap)
    {
        if (ap == null)
            return;

        // Unregistered before destruction, so later mute calls never reach the destroyed
        // component.
        m_AudioPlayerList.Remove(ap);
        Destroy(ap);
    }

    public static bool SoundMuted
    {
        get
        {
            // True only for exactly 0, which MuteSound sets.
            return SoundVolume == 0f;
        }
    }

    public static void MuteSound()
    {
        SoundVolume = 0;
        foreach (GameAudioPlayer ap in m_AudioPlayerList)
        {
            ap.Volume = 0f;
        }
    }

    public static void UnMuteSound()
    {
        // Sets a fixed 0.3, not the level in use before muting, on the shared source and on each
        // registered player.
        SoundVolume = 0.3f;
        foreach (GameAudioPlayer ap in m_AudioPlayerList)
        {
            ap.Volume = 0.3f;
        }
    }

    public static void PlaySound(string clipName)
    {
        PlaySound(clipName, 1f);
    }

    public static void PlayMultiSound(string clipName)
    {
        PlayMultiSound(clipName, 1f);
    }

    /// <summary>
    /// The shared sound source holds one clip at a time, so a new request replaces whatever it is
    /// playing once the clip arrives. Pitch and loop go into statics that the callback reads later,
    /// so a second call made before the first clip loads overwrites them.
    /// </summary>
    public static void PlaySound(string clipName, float pitch)
    {
        if (string.IsNullOrEmpty(clipName))
            return;

        if (SoundAudio != null && _IsAvailable())
        {
            // Each distinct name is recorded once; this class only ever appends to the list.
            if (!m_SoundClipNames.Contains(clipName))
            {
                m_SoundClipNames.Add(clipName);
            }

            m_SoundLoop = false;
            m_SoundPitch = pitch;
            m_AssetModel.GetAsset(clipName, SoundAssetCallBack);
        }
    }

    /// <summary>
    /// Like PlaySound, but the callback uses PlayClipAtPoint, so clips played this way can overlap
    /// instead of replacing each other.
    /// </summary>
    public static void PlayMultiSound(string clipName, float pitch)
    {
        if (string.IsNullOrEmpty(clipName))
            return;

        if (SoundAudio != null && _IsAvailable())
        {
            if (!m_SoundClipNames.Contains(clipName))
            {
                m_SoundClipNames.Add(clipName);
            }

            m_SoundLoop = false;
            m_SoundPitch = pitch;
            m_AssetModel.GetAsset(clipName, MultiSoundAssetCallBack);
        }
    }

    /// <summary>
    /// This variant always plays at pitch 1.
    /// </summary>
    public static void PlaySound(string clipName, bool loop)
    {
        if (string.IsNullOrEmpty(clipName))
            return;

        if (SoundAudio != null && _IsAvailable())
        {
            if (!m_SoundClipNames.Contains(clipName))
            {
                m_SoundClipNames.Add(clipName);
            }

            m_SoundLoop = loop;
            m_SoundPitch = 1f;
            m_AssetModel.GetAsset(clipName, SoundAssetCallBack);
        }
    }

    public static void StopSound()
    {
        if (SoundAudio)
        {
            SoundAudio.Stop();
        }
    }

    /// <summary>
    /// 释放音效播放器上的资源
    /// </summary>
    public static void UnloadSoundAssets()
    {
        // Only detaches the clip from the sound source; assets in the model are released by
        // UnloadMusicAssets.
        SoundAudio.clip = null;
    }

    #endregion

    #region 音效数据
    private static float m_SoundVolume = 0.3f;
    /// <summary>
    /// Joined to the account ID to form the PlayerPrefs key, so each account keeps its own level.
    /// </summary>
    private static string m_SoundKey = "CGameSound";
    private static GameObject m_SoundPlayer = null;
    /// <summary>
    /// Stays false until the saved value is read or a value is assigned.
    /// </summary>
    private static bool m_SLoaded = false;
    private static float m_SoundPitch = 1;
    private static bool m_SoundLoop = false;
    private static List<string> m_SoundClipNames = new List<string>();

    /// <summary>
    /// 声音大小
    /// </summary>
    public static float SoundVolume
    {
        // Reads the saved level once per run, with a default of 0.3 when the account has none
        // stored.
        get
        {
            if (!m_SLoaded)
            {
                m_SLoaded = true;

                m_SoundVolume = PlayerPrefs.GetFloat(Game.GameApp.Instance.SelfData.AccountID + m_SoundKey, 0.3f);
            }

            return m_SoundVolume;
        }
        // Equality is checked before clamping. For example, 1.5 is clamped to 1, applied to the
        // sound source and written to PlayerPrefs. OnApplicationPause flushes that write with
        // Save.
        set
        {
            if (m_SoundVolume == value)
                return;

            m_SLoaded = true;
            float val = value;
            if (val < 0f) val = 0f;
            if (val > 1f) val = 1f;

            m_SoundVolume = val;
            SoundAudio.volume = m_SoundVolume;
            PlayerPrefs.SetFloat(Game.GameApp.Instance.SelfData.AccountID + m_SoundKey, m_SoundVolume);
        }
    }

    /// <summary>
    /// 获取音效播放器
    /// </summary>
    private static AudioSource SoundAudio
    {
        // On first use, builds the sound source as a persistent child of the manager at local
        // zero. Returns null only when no manager instance exists.
        get
        {
            if (Instance == null)
                return null;

            if (m_SoundPlayer == null)
            {
                m_SoundPlayer = new GameObject("_ManagerSoundPlayer");
                m_SoundPlayer.transform.parent = GameAudioManager.Instance.gameObject.transform;
                m_SoundPlayer.transform.localPosition = Vector3.zero;
                m_SoundPlayer.AddComponent<AudioSource>();
                m_SoundPlayer.audio.volume = MusicVolume;

                DontDestroyOnLoad(m_SoundPlayer);
            }

            if (m_SoundPlayer == null)
                return null;

            return m_SoundPlayer.audio;
        }
    }
    #endregion 音效的基本功能及设置

    #region 音乐的基本功能

    public static bool MusicMuted
    {
        set
        {
            // Unmuting through this setter restores full volume 1, while UnMuteMusic uses 0.3.
            MusicVolume = value ? 0f : 1f;
        }
        get
        {
            return MusicVolume == 0f;
        }
    }

    public static void MuteMusic()
    {
        MusicVolume = 0;
    }

    /// <summary>
    /// 启动声音
    /// </summary>
    public static void UnMuteMusic()
    {
        MusicVolume = 0.3f;
    }

    /// <summary>
    /// 启动声音
    /// </summary>
    public static void UnMuteMusic(float volume)
    {
        MusicVolume = volume;
    }
    /// <summary>
    /// 停止当前播放的音乐
    /// </summary>
    public static void StopMusic()
    {
        // Clears both names, so a later PlayMusic or FadeIn with the same clip is not skipped.
        if (MusicAudio)
        {
            MusicAudio.Stop();
            PlayingMusicName = string.Empty;
            m_NowPlayingMusic = string.Empty;
        }
    }

    /// <summary>
    /// Pausing keeps both names, so PlayMusic with the same path is ignored while paused.
    /// </summary>
    public static void PauseMusic()
    {
        if (MusicAudio)
        {
            MusicAudio.Pause();
        }
    }

    #endregion

    #region 音乐数据
    private static float m_MusicVolume = 0.3f;
    private static string m_MusicKey = "CGameMusic";
    private static GameObject m_MusicPlayer = null;
    private static bool m_MLoaded = false;
    private static float m_MusicPitch = 1;
    private static bool m_MusicLoop = false;
    private static List<string> m_MusicClipNames = new List<string>();

    /// <summary>
    /// 背景音乐音量
    /// </summary>
    public static float MusicVolume
    {
        get
        {
            if (!m_MLoaded)
            {
                m_MLoaded = true;

                m_MusicVolume = PlayerPrefs.GetFloat(Game.GameApp.Instance.SelfData.AccountID + m_MusicKey, 0.3f);
            }

            return m_MusicVolume;
        }

        // Clamps like SoundVolume. During a fade, Update multiplies this level, so a change made
        // here becomes the new target of the fade.
        set
        {
            if (m_MusicVolume == value)
                return;

            m_MLoaded = true;

            float val = value;
            if (val < 0f) val = 0f;
            if (val > 1f) val = 1f;

            m_MusicVolume = val;
            MusicAudio.volume = m_MusicVolume;
            PlayerPrefs.SetFloat(Game.GameApp.Instance.SelfData.AccountID + m_MusicKey, m_MusicVolume);
        }
    }

    /// <summary>
    /// 获取音乐播放器
    /// </summary>
    private static AudioSource MusicAudio
    {
        // Built the same way as the sound source, on first use, as a persistent child at local
        // zero.
        get
        {
            if (Instance == null)
                return null;

            if (m_MusicPlayer == null)
            {
                m_MusicPlayer = new GameObject("_ManagerMusicPlayer");
                m_MusicPlayer.transform.parent = GameAudioManager.Instance.gameObject.transform;
                m_MusicPlayer.transform.localPosition = Vector3.zero;
                m_MusicPlayer.AddComponent<AudioSource>();
                m_MusicPlayer.audio.volume = MusicVolume;

                DontDestroyOnLoad(m_MusicPlayer);
            }

            if (m_MusicPlayer == null)
                return null;

            return m_MusicPlayer.audio;
        }
    }

    #endregion 音乐的基本功能及设置

    #region 音乐播放功能

    /// <summary>
    /// 播放音乐
    /// </summary>
    /// <param name="fileName">文件全名，包括后缀，或者路径</param>
    public static void PlayMusic(string fileName)
    {
        PlayMusic(fileName, true, 1f);
    }

    /// <summary>
    /// 播放音乐
    /// </summary>
    /// <param name="fileName">文件全名，包括后缀，或者路径</param>
    public static void PlayMusic(string fileName, bool loop)
    {
        PlayMusic(fileName, loop, 1f);
    }
    /// <summary>
    /// 播放音乐
    /// </summary>
    /// <param name="fileName">文件全名，包括后缀，或者路径</param>
    public static void PlayMusic(string fileName, bool loop, float pitch)
    {
        // Keeps only the last path segment. For example, "Audio/Music/battle" splits on both slash
        // kinds and gives "battle". An empty or slash-only path, or the same full path as the
        // current music, returns without any change.
        char[] divs = new char[] { '\\', '/' };
        string[] realName = fileName.Split(divs, System.StringSplitOptions.RemoveEmptyEntries);
        string newName = realName.Length > 0 ? realName[realName.Length - 1] : string.Empty;
        if (string.IsNullOrEmpty(newName) || NowPlayingMusic == fileName)
            return;

        // Set before the availability check, so NowPlayingMusic names the request even when no
        // source exists.
        m_NowPlayingMusic = fileName;
        if (MusicAudio != null && _IsAvailable())
        {
            if (!m_MusicClipNames.Contains(newName))
            {
                m_MusicClipNames.Add(newName);
            }
            
            PlayingMusicName = newName;
            m_MusicPitch = pitch;
            m_MusicLoop = loop;
            // The full path goes to the asset model, while MusicAssetCallBack compares the loaded
            // clip's name with newName.
            m_AssetModel.GetAsset(fileName, MusicAssetCallBack);
        }
    }
    #endregion 音乐播放功能

    #region 音乐效果功能

    private static EMFadeType m_Fading = EMFadeType.undefined;
    static float m_FadeTime = 0f;
    static float m_FadeDuration = 0f;
    private static string m_NowPlayingMusic = string.Empty;

    private static FadePack m_FadePack = new FadePack();

    /// <summary>
    /// 淡入播放音乐
    /// </summary>
    /// <param name="duration">淡入线性完成时间</param>
    /// <param name="clipName">音乐名字</param>
    public static void FadeIn(float duration, string clipName)
    {
        FadeIn(duration, clipName, true, 1f);
    }

    /// <summary>
    /// 淡入播放音乐
    /// </summary>
    /// <param name="duration">淡入线性完成时间</param>
    /// <param name="clipName">音乐名字</param>
    /// <param name="loop">是否是循环音乐</param>
    public static void FadeIn(float duration, string clipName, bool loop)
    {
        FadeIn(duration, clipName, loop, 1f);
    }
    /// <summary>
    /// 淡入播放音乐
    /// </summary>
    /// <param name="duration">淡入线性完成时间</param>
    /// <param name="clipName">音乐名字</param>
    /// <param name="loop">是否是循环音乐</param>
    public static void FadeIn(float duration, string clipName, bool loop, float pitch)
    {
        // A request for the clip already playing is ignored. A zero or negative duration skips
        // fading and plays through PlayMusic at the stored music volume.
        if (string.IsNullOrEmpty(clipName) || NowPlayingMusic == clipName)
            return;
        if (duration <= 0)//随即没必要有过度动画了，直接PlayMusic就OK了
        {
            PlayMusic(clipName, loop, pitch);
            return;
        }
        m_NowPlayingMusic = clipName;
        if (MusicAudio != null && _IsAvailable())
        {
            if (!m_MusicClipNames.Contains(clipName))
            {
                m_MusicClipNames.Add(clipName);
            }
            // Unlike PlayMusic, this stores the full clipName without removing path segments.
            PlayingMusicName = clipName;
            m_MusicLoop = loop;
            m_MusicPitch = pitch;
            // The fade clock starts in FadeInCallBack, not here, so loading time does not shorten
            // the fade.
            m_FadeDuration = duration;
            m_AssetModel.GetAsset(clipName, FadeInCallBack);
        }
    }
    #endregion 音乐效果功能

    #region 私有方法组

    /// <summary>
    /// Starts the new clip at volume 0 and sets the end time to now plus m_FadeDuration; Update
    /// then raises the volume linearly. The fade pack is reset before its duration is set, because
    /// Update divides by that duration.
    /// </summary>
    private static void FadeInCallBack(UnityEngine.Object asset)
    {
        AudioClip clip = asset as AudioClip;
        if (clip == null)
            return;

        AudioSource audioSource = MusicAudio;
        audioSource.Stop();
        audioSource.pitch = m_MusicPitch;
        audioSource.loop = m_MusicLoop;
        audioSource.clip = clip;
        audioSource.volume = 0f;
        m_FadeTime = Time.time + m_FadeDuration;
        m_Fading = EMFadeType.FadeIn;
        m_FadePack.Default();
        m_FadePack.duration = m_FadeDuration;
        audioSource.Play();
    }

    /// <summary>
    /// Drops any clip whose name differs from PlayingMusicName, so a clip that arrives after a
    /// newer request does not replace it.
    /// </summary>
    private static void MusicAssetCallBack(UnityEngine.Object asset)
    {
        AudioClip clip = asset as AudioClip;
        if (clip == null || clip.name != PlayingMusicName)
            return;

        AudioSource audioSource = MusicAudio;
        audioSource.pitch = m_MusicPitch;
        audioSource.loop = m_MusicLoop;
        audioSource.clip = clip;
        audioSource.volume = MusicVolume;
        audioSource.Play();
    }

    private static void SoundAssetCallBack(UnityEngine.Object asset)
    {
        AudioClip clip = asset as AudioClip;
        if (clip == null) return;

        AudioSource audioSource = SoundAudio;
        audioSource.pitch = m_SoundPitch;
        audioSource.volume = SoundVolume;

        audioSource.loop = m_SoundLoop;
        audioSource.volume = SoundVolume;
        // Setting the clip and calling Play replaces anything the shared source was playing.
        audioSource.clip = clip;
        audioSource.Play();
    }

    private static void MultiSoundAssetCallBack(UnityEngine.Object asset)
    {
        AudioClip clip = asset as AudioClip;
        if (clip == null) return;
        // PlayClipAtPoint creates a temporary source that removes itself when the clip ends.
        // Several of these can overlap, each at the current sound volume.
        AudioSource.PlayClipAtPoint(clip, new Vector3(0, 0, -10), SoundVolume);
    }

    /// <summary>
    /// 淡出当前的音乐
    /// </summary>
    /// <param name="duration">完成淡出的时间</param>
    public static void FadeOut(float duration)
    {
        // Does nothing when no music is playing. The music keeps playing here; Update lowers its
        // volume and stops it once the end time passes.
        if (MusicAudio != null && _IsAvailable())
        {
            if (!MusicAudio.isPlaying)
            {
                return;
            }

            AudioSource audioSource = MusicAudio;

            m_FadeTime = duration + Time.time;
            m_Fading = EMFadeType.FadeOut;

            m_FadePack.Default();
            m_FadePack.duration = duration;
        }
    }

    /// <summary>
    /// 从当前的音乐过渡到另一首音乐
    /// </summary>
    /// <param name="duration">淡入线性完成时间</param>
    /// <param name="clipName">音乐名字</param>
    public static void FadeTo(float duration, string clipName)
    {
        FadeTo(duration, clipName, true, 1f);
    }

    /// <summary>
    /// 从当前的音乐过渡到另一首音乐
    /// </summary>
    /// <param name="duration">淡入线性完成时间</param>
    /// <param name="clipName">音乐名字</param>
    /// <param name="loop">是否是循环音乐</param>
    public static void FadeTo(float duration, string clipName, bool loop)
    {
        FadeTo(duration, clipName, loop, 1f);
    }

    /// <summary>
    /// 从当前的音乐过渡到另一首音乐
    /// </summary>
    /// <param name="duration">淡入线性完成时间</param>
    /// <param name="clipName">音乐名字</param>
    /// <param name="loop">是否是循环音乐</param>
    public static void FadeTo(float duration, string clipName, bool loop, float pitch)
    {
        // If nothing is playing, this becomes a plain FadeIn. Otherwise the clip is looked up
        // synchronously and, if found, the current music fades out over duration. Update then
        // calls FadeIn with the stored pack, so the whole switch takes about twice duration plus
        // loading time.
        if (string.IsNullOrEmpty(clipName) || NowPlayingMusic == clipName)
            return;
        if (MusicAudio != null && _IsAvailable())
        {
            if (!m_MusicClipNames.Contains(clipName))
            {
                m_MusicClipNames.Add(clipName);
            }
            if (!MusicAudio.isPlaying)
            {
                FadeIn(duration, clipName, loop, pitch);
                return;
            }
            AudioClip clip = m_AssetModel.GetAsset(clipName) as AudioClip;
            if (clip == null) return;

            AudioSource audioSource = MusicAudio;

            m_FadePack.pitch = pitch;
            m_FadePack.loop = loop;
            m_FadePack.clipName = clipName;
            m_FadePack.duration = duration;

            m_FadeTime = duration + Time.time;
            m_Fading = EMFadeType.FadeTo;
        }
    }

    /// <summary>
    /// 音乐播放停止时释放所有资源
    /// </summary>
    public static void UnloadMusicAssets()
    {
        // Passes false to the asset model's unload, then detaches the clip from the music source.
        m_AssetModel.UnloadAllAsset(false);
        MusicAudio.clip = null;
    }

    #endregion

    private void Update()
    {
        // All fade starters only set statics; this per-frame check on the manager instance is what
        // actually changes the volume.
        if (m_Fading != EMFadeType.undefined)
        {
            if (m_FadeTime > Time.time)
            {
                // Volume is the fraction of fade time left. With duration 2 and 1.5 s remaining,
                // it is 0.75 of MusicVolume for a fade-out or FadeTo, and 1 - 0.75 = 0.25 for a
                // fade-in.
                float volume = (m_FadeTime - Time.time) / m_FadePack.duration;
                if (m_Fading == EMFadeType.FadeIn)
                {
                    volume = 1 - volume;
                }
                if (MusicAudio != null)
                {
                    MusicAudio.volume = MusicVolume * volume;
                }
            }
            else
            {
                // Once the end time passes, a fade-in simply ends and keeps its last volume. A
                // fade-out stops the music, clears both names and restores the stored volume. A
                // FadeTo starts FadeIn with the packed clip.
                if (m_Fading == EMFadeType.FadeIn)
                {
                    m_Fading = EMFadeType.undefined;
                }

                if (m_Fading == EMFadeType.FadeOut)
                {
                    m_Fading = EMFadeType.undefined;
                    MusicAudio.Stop();

                    PlayingMusicName = string.Empty;
                    m_NowPlayingMusic = string.Empty;
                    MusicAudio.volume = MusicVolume;
                }
                else if (m_Fading == EMFadeType.FadeTo)
                {
                    m_Fading = EMFadeType.undefined;
                    FadeIn(m_FadePack.duration, m_FadePack.clipName, m_FadePack.loop, m_FadePack.pitch);
                }
            }
        }

        // Non-looping music that has ended clears PlayingMusicName, while NowPlayingMusic still
        // holds the path.
        if (MusicAudio != null && MusicAudio.loop == false && MusicAudio.isPlaying == false)
        {
            PlayingMusicName = string.Empty;
        }
    }

    /// <summary>
    /// undefined means no fade is running.
    /// </summary>
    private enum EMFadeType
    {
        undefined = -1,
        FadeIn,
        FadeOut,
        FadeTo,
    }

    #region 私有接口组

    /// <summary>
    /// The empty bodies exist for their conditions: reading each property creates the listener and
    /// both sources up front.
    /// </summary>
    private void _AdjustListeners()
    {
        if (Listener)
        {
        }

        if (SoundAudio)
        {
        }

        if (MusicAudio)
        {
        }
    }

    /// <summary>
    /// 是否有效
    /// </summary>
    /// <returns></returns>
    private static bool _IsAvailable()
    {
        return true;
    }
    #endregion

    /// <summary>
    /// Destroys both persistent players and the object of each registered player, then clears
    /// m_Instance.
    /// </summary>
    private void OnDestroy()
    {
        if (m_SoundPlayer)
        {
            Destroy(m_SoundPlayer);
        }

        m_SoundPlayer = null;

        if (m_MusicPlayer)
        {
            Destroy(m_MusicPlayer);
        }

        m_MusicPlayer = null;

        foreach (GameAudioPlayer ap in m_AudioPlayerList)
        {
            Destroy(ap.gameObject);
        }

        m_Instance = null;
        MRelease.ClearAllObjectPoint(this);

    }

    /// <summary>
    /// Saved user flags override the per-account volumes at startup. A value of 1 unmutes at 0.3
    /// and any other value mutes; a missing key leaves the saved volume as it is.
    /// </summary>
    private void Start()
    {
        if (PlayerPrefs.HasKey("UserSetMusicFlag"))
        {
            int iUserSetMusicFlag = PlayerPrefs.GetInt("UserSetMusicFlag");
            if (iUserSetMusicFlag == 1)
                UnMuteMusic(0.3f);
            else
                MuteMusic();
        }
        if (PlayerPrefs.HasKey("UserSetSoundFlag"))
        {
            int iUserSetSoundFlag = PlayerPrefs.GetInt("UserSetSoundFlag");
            if (iUserSetSoundFlag == 1)
                UnMuteSound();
            else
                MuteSound();
        }
    }

    /// <summary>
    /// Flushes the PlayerPrefs writes made by the volume setters when the app pauses.
    /// </summary>
    void OnApplicationPause()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 获取当前正在播放的音乐名
    /// </summary>
    public static string NowPlayingMusic 
    {
        get
        {
            return m_NowPlayingMusic;
        }
    }
    /// <summary>
    /// 当前是否的继续播出的
    /// </summary>
    public static bool IsMusicPlaying
    {
        get
        {
            // Reading this creates the music source if it does not exist yet.
            return MusicAudio.isPlaying;
        }
    }
}
