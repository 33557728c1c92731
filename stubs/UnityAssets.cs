// Stand-in for Unity's assets and built-in components (UnityEngine): blank textures, sprites, materials,
// fonts and clips, an AudioSource that records what it plays, renderers, TextMesh, particles, Animator, Camera.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width = 64, height = 64;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// The rect, pivot and pixelsPerUnit are ignored.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, name = texture?.name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        public Vector2 GetTextureScale(string property) => scales.TryGetValue(property, out Vector2 v) ? v : Vector2.one;
        public void SetTextureScale(string property, Vector2 scale) => scales[property] = scale;
    }

    public class Font : Object
    {
        public Material material = new Material();
    }

    public class AudioClip : Object
    {
        public float length = 1;
    }

    public class AnimationClip : Object { }
    public class RuntimeAnimatorController : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1);
        public void PlayOneShot(AudioClip clip, float volumeScale) => Engine.Report("sound: " + (clip ? clip.name : "none") + " on " + name);
        /// <summary>
        /// isPlaying stays true until Stop, where Unity clears it when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; PlayOneShot(clip); }
        public void Stop() => isPlaying = false;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        /// <summary>
        /// This gives the shared material itself; Unity's Renderer.material makes a per-renderer
        /// copy, so a change here reaches every renderer sharing it.
        /// </summary>
        public Material material { get => sharedMaterial ?? (sharedMaterial = new Material()); set => sharedMaterial = value; }
    }

    public class MeshRenderer : Renderer { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class TextMesh : Component
    {
        public string text;
        public Font font;
        public int fontSize;
        public TextAnchor anchor;
        public Color color = Color.white;
        internal override void OnAdded()
        {
            if (GetComponent<Renderer>() == null) gameObject.AddComponent<MeshRenderer>();
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
    }

    public class Camera : Behaviour { }
    public class NetworkView : Behaviour { }
}
