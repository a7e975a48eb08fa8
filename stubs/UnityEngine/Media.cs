// Plain stand-in for the Unity engine: sound, animator parameters, particles, renderers, blank art and
// the camera. Nothing is heard or drawn; each sound that starts is reported to the host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        internal bool awoken;
        private float endsAt = -1f;
        public AudioClip clip;
        public bool playOnAwake, loop;
        public float pitch = 1f, volume = 1f;

        // From Play until the clip's length has passed, in real time; a loop plays until disabled.
        public bool isPlaying => enabled && endsAt >= 0f && (loop || Engine.realTime < endsAt);

        public void Play()
        {
            if (enabled)
            {
                endsAt = Engine.realTime + (clip is null ? 0f : clip.length);
                Engine.Report("sound " + (clip is null ? name : clip.name));
            }
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Engine.Report("sound " + oneShot.name);
        }

        public static void PlayClipAtPoint(AudioClip oneShot, Vector3 position)
        {
            Engine.Report("sound " + oneShot.name);
        }

        // Enabling a source that plays on awake starts it; disabling stops it.
        internal override void OnEnabledChanged()
        {
            if (enabled && playOnAwake && awoken)
            {
                Play();
            }
            else if (!enabled)
            {
                endsAt = -1f;
            }
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;

        internal override void OnCopied()
        {
            parameters = new Dictionary<string, object>(parameters);
        }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float emissionRate = 10f;
        public float duration = 1f;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;

        // The camera on the active object tagged MainCamera.
        public static Camera main => Engine.Live().Where(g => g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }
}
