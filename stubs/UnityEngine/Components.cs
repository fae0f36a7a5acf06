// Stand-in for Unity 4's built-in components (Animation, AudioSource, AudioListener, Camera,
// Collider, BoxCollider, ParticleSystem, GUITexture), LayerMask and the script attributes: the
// engine is not available here, so nothing is drawn or heard, but a clip plays for its length on
// the loop's clock and a camera maps points to a 640x960 screen.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
            speed = 1f;
            weight = 1f;
        }

        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public float length { get { return clip == null ? 0f : clip.length; } }
        public float time { get; set; }
        public float speed { get; set; }
        public float weight { get; set; }
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 1f; }
            set { time = value * length; }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();
        AnimationState m_Playing;
        float m_PlayStart;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; }
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState state in m_States)
                {
                    if (state.name == name) return state;
                }
                return null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            m_States.Add(new AnimationState(newName, clip));
            if (this.clip == null) this.clip = clip;
        }

        public void RemoveClip(string clipName)
        {
            m_States.RemoveAll(s => s.name == clipName);
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = this[name];
            return state == null ? null : state.clip;
        }

        public int GetClipCount()
        {
            return m_States.Count;
        }

        // Plays over the clip's length on the loop's clock; a clip of no length is over at once.
        public bool Play()
        {
            if (clip == null) return false;
            AnimationState state = null;
            foreach (AnimationState s in m_States)
            {
                if (s.clip == clip) state = s;
            }
            if (state == null)
            {
                state = new AnimationState(clip.name, clip);
                m_States.Add(state);
            }
            return Start(state);
        }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            return Start(state);
        }

        /// <summary>
        /// The mode is ignored here and the call is the same as Play(); in Unity the mode chooses
        /// whether animations on other layers are stopped too.
        /// </summary>
        public bool Play(PlayMode mode)
        {
            return Play();
        }

        public bool Play(string animation, PlayMode mode)
        {
            return Play(animation);
        }

        public void CrossFade(string animation)
        {
            Play(animation);
        }

        /// <summary>
        /// The fade length is ignored and the new state starts at once; Unity blends the two
        /// animations over fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        bool Start(AnimationState state)
        {
            if (m_Playing != null) m_Playing.enabled = false;
            m_Playing = state;
            state.enabled = true;
            state.time = 0f;
            m_PlayStart = Time.time;
            return true;
        }

        bool Running(AnimationState state)
        {
            if (state == null || !ReferenceEquals(state, m_Playing) || !enabled || !gameObject.activeInHierarchy) return false;
            WrapMode mode = state.wrapMode != WrapMode.Default ? state.wrapMode : wrapMode;
            if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) return true;
            return Time.time - m_PlayStart < state.length / Math.Max(state.speed, 0.0001f);
        }

        public bool isPlaying { get { return Running(m_Playing); } }

        public bool IsPlaying(string name)
        {
            return Running(this[name]);
        }

        public void Stop()
        {
            if (m_Playing != null) m_Playing.enabled = false;
            m_Playing = null;
        }

        public void Stop(string name)
        {
            if (m_Playing != null && m_Playing.name == name) Stop();
        }

        public void Rewind()
        {
            m_PlayStart = Time.time;
        }

        /// <summary>
        /// This is empty here; Unity applies the current state's pose at its current time to the
        /// object.
        /// </summary>
        public void Sample()
        {
        }

        public IEnumerator GetEnumerator()
        {
            return m_States.ToArray().GetEnumerator();
        }
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;
        bool m_Paused;
        float m_PlayStart;

        public AudioSource()
        {
            volume = 1f;
            pitch = 1f;
            playOnAwake = true;
        }

        public AudioClip clip { get; set; }
        public float volume { get; set; }
        public float pitch { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; }
        public int priority { get; set; }
        public bool ignoreListenerVolume { get; set; }

        public float time
        {
            get { return m_Playing ? Time.time - m_PlayStart : 0f; }
            set { m_PlayStart = Time.time - value; }
        }

        // Plays for the clip's length on the loop's clock; a blank clip lasts no time.
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused || clip == null || !enabled || !gameObject.activeInHierarchy) return false;
                return loop || Time.time - m_PlayStart < clip.length / Math.Max(pitch, 0.0001f);
            }
        }

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
            m_PlayStart = Time.time;
        }

        /// <summary>
        /// The delay is ignored and the sound starts at once; Unity holds the start back by that
        /// many samples.
        /// </summary>
        public void Play(ulong delay)
        {
            Play();
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public void Pause()
        {
            if (m_Playing) m_Paused = true;
        }

        /// <summary>
        /// This does nothing here: it neither plays the clip nor affects isPlaying, unlike Unity,
        /// which plays the clip once alongside whatever the source is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1f);
        }

        // A temporary "One shot audio" object that lasts the clip's length.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip == null ? 0f : clip.length);
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public sealed class Camera : Behaviour
    {
        public Camera()
        {
            rect = new Rect(0f, 0f, 1f, 1f);
            orthographicSize = 1f;
            fieldOfView = 60f;
            nearClipPlane = 0.3f;
            farClipPlane = 1000f;
            cullingMask = -1;
            clearFlags = CameraClearFlags.Skybox;
        }

        // The enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (!c.enabled) continue;
                    if (c.gameObject.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        /// <summary>
        /// In Unity this is the camera that is rendering at that moment, and null outside
        /// rendering; here it is always the same as main.
        /// </summary>
        public static Camera current { get { return main; } }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    if (((Camera)o).enabled) list.Add((Camera)o);
                }
                return list.ToArray();
            }
        }

        public Rect rect { get; set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; }
        public float fieldOfView { get; set; }
        public float nearClipPlane { get; set; }
        public float farClipPlane { get; set; }
        public float depth { get; set; }
        public int cullingMask { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public Color backgroundColor { get; set; }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }

        public float pixelWidth { get { return pixelRect.width; } }
        public float pixelHeight { get { return pixelRect.height; } }
        public float aspect { get { return pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; } }

        // Half the view's height at depth z, in world units.
        float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : Math.Abs(z) * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float h = HalfHeight(local.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / (h * aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.TransformPoint(local);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return ViewportToWorldPoint(new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        /// <summary>
        /// This is empty here; in Unity it makes the camera render one frame by hand.
        /// </summary>
        public void Render()
        {
        }
    }

    public class Collider : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        Vector3 m_Size = Vector3.one;

        public Vector3 center { get; set; }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }
    }

    public sealed class ParticleSystem : Component
    {
        bool m_Playing;

        public bool isPlaying { get { return m_Playing && gameObject.activeInHierarchy; } }
        public bool isStopped { get { return !m_Playing; } }
        public bool playOnAwake { get; set; }
        public bool loop { get; set; }
        public float duration { get; set; }

        public void Play() { m_Playing = true; }
        /// <summary>
        /// withChildren is ignored, so child systems are not started; Unity plays them too when it
        /// is true.
        /// </summary>
        public void Play(bool withChildren) { m_Playing = true; }
        public void Stop() { m_Playing = false; }
        public void Stop(bool withChildren) { m_Playing = false; }
        /// <summary>
        /// Here a pause counts as a stop, so isStopped becomes true; in Unity a paused system is
        /// not stopped and it resumes from where it was.
        /// </summary>
        public void Pause() { m_Playing = false; }
        public void Clear() { }
    }

    public class GUIElement : Behaviour
    {
    }

    public sealed class GUITexture : GUIElement
    {
        public GUITexture()
        {
            color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        }

        public Texture texture { get; set; }
        public Color color { get; set; }
        public Rect pixelInset { get; set; }
    }

    public struct LayerMask
    {
        /// <summary>
        /// The layer names are fixed in this stub. Unity reads them from the project's tag and
        /// layer settings, though both give -1 and an empty name for a layer that has no name.
        /// </summary>
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "GUI", "GUI2", "GUI3" };

        int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        // The game's layers: Unity's built-in ones, then GUI, GUI2 and GUI3 from 8 on.
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(s_Names, layerName);
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < s_Names.Length ? s_Names[layer] ?? string.Empty : string.Empty;
        }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
            componentMenu = menuName;
        }

        public string componentMenu { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string name)
        {
            menuItem = name;
        }

        public string menuItem { get; private set; }
    }
}
