// Stand-in for the Unity engine: art and media (Sprite, textures, audio, Animator, particles, Canvas,
// Camera, CanvasGroup). Nothing is drawn or played; each keeps the state the code reads.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Unity decodes PNG or JPG data, resizes the texture and returns false on bad data; here
        /// any non-null array gives true and width and height stay as they were.
        /// </summary>
        public bool LoadImage(byte[] data) => data != null;
        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class Material : Object { }
    public class Font : Object { }

    public class TextAsset : Object
    {
        public string text { get; set; } = "";
        /// <summary>
        /// Unity gives the asset file's raw bytes; here they are re-encoded from text as UTF-8.
        /// </summary>
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)System.Activator.CreateInstance(typeof(T), true);
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float time { get; set; }
        // The last clip given to PlayOneShot.
        public AudioClip lastOneShot { get; private set; }

        /// <summary>
        /// Unity sets isPlaying back to false when a non-looping clip ends; here it stays true
        /// until Stop or Pause.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Play(ulong delay) => isPlaying = true;
        public void PlayDelayed(float delay) => isPlaying = true;
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
        public void PlayOneShot(AudioClip clip, float volumeScale) => lastOneShot = clip;
        public void Stop() { isPlaying = false; time = 0; }
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;
        public bool IsName(string name) => name == m_name;
        /// <summary>
        /// Unity reports the state's progress here; this stub always reports 1, as if every state
        /// had finished, and a length of 0.
        /// </summary>
        public float normalizedTime => 1f;
        public float length => 0f;
    }

    public class RuntimeAnimatorController : Object { }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();
        readonly HashSet<string> m_triggers = new HashSet<string>();

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        // The state last given to Play or CrossFade.
        public string CurrentState { get; private set; } = "";

        public void Play(string stateName) => CurrentState = stateName;
        public void Play(string stateName, int layer) => CurrentState = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => CurrentState = stateName;
        public void CrossFade(string stateName, float normalizedTransitionDuration) => CurrentState = stateName;
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => CurrentState = stateName;
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) => CurrentState = stateName;
        public void SetTrigger(string name) => m_triggers.Add(name);
        public void ResetTrigger(string name) => m_triggers.Remove(name);
        public bool IsTriggerSet(string name) => m_triggers.Contains(name);
        public void SetBool(string name, bool value) => m_parameters[name] = value;
        public bool GetBool(string name) => m_parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => m_parameters[name] = value;
        public int GetInteger(string name) => m_parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => m_parameters[name] = value;
        public float GetFloat(string name) => m_parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_name = CurrentState };
        public void Rebind() { }
    }

    public sealed class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public string CurrentState { get; private set; } = "";
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string animation) { isPlaying = true; CurrentState = animation; return true; }
        public bool IsPlaying(string name) => isPlaying && CurrentState == name;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Unity stops only the named animation; here any name stops all of them.
        /// </summary>
        public void Stop(string name) => isPlaying = false;
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public bool isStopped => !isPlaying && !isPaused;
        public int particleCount => 0;
        public void Play() { isPlaying = true; isPaused = false; }
        public void Play(bool withChildren) => Play();
        public void Stop() { isPlaying = false; isPaused = false; }
        public void Stop(bool withChildren) => Stop();
        public void Pause() { isPlaying = false; isPaused = true; }
        public void Pause(bool withChildren) => Pause();
        public void Clear() { }
        public void Clear(bool withChildren) { }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public static void ForceUpdateCanvases() { }
    }

    public sealed class Camera : Behaviour
    {
        public Color backgroundColor { get; set; } = Color.black;
        public float orthographicSize { get; set; } = 5f;

        // The first active, enabled camera in the scene.
        public static Camera main
        {
            // Unity's Camera.main also requires the MainCamera tag; this stub ignores tags.
            get
            {
                foreach (var o in EngineHost.FindObjectsOfType(typeof(Camera), false, false))
                    if (((Camera)o).enabled) return (Camera)o;
                return null;
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
