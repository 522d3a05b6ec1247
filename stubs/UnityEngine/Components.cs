// A stand-in for Unity's engine, not Unity itself: the built-in components. Nothing is drawn and nothing is heard; they keep the state.
using System;
using System.Linq;

namespace UnityEngine
{
    // A blank placeholder picture: only its name.
    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Sized by the local scale alone, unlike Unity, whose bounds come from the drawn sprite or
        /// mesh.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.localScale);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public TextAnchor anchor;
        public TextAlignment alignment;
    }

    public class ParticleSystem : Component
    {
        [SerializeField] private Color startColor = Color.white;
        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule(this);
        /// <summary>
        /// isPlaying stays true once played, unlike Unity, where a non-looping system stops after
        /// its duration.
        /// </summary>
        public void Play() => isPlaying = true;

        public struct MainModule
        {
            private readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public Color startColor { get => system.startColor; set => system.startColor = value; }
        }
    }

    public class Animator : Behaviour
    {
        public string lastTrigger { get; private set; }
        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;
        public static Camera main => Host.FindAll<Camera>(false).FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        // There is no screen: a screen point is the world point.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        Vector2 Center => (Vector2)transform.position + offset;
        Vector2 Extent => new Vector2(size.x * transform.localScale.x, size.y * transform.localScale.y);

        internal bool Contains(Vector2 point) =>
            Math.Abs(point.x - Center.x) <= Extent.x / 2f && Math.Abs(point.y - Center.y) <= Extent.y / 2f;

        internal bool Overlaps(BoxCollider2D other) =>
            Math.Abs(Center.x - other.Center.x) < (Extent.x + other.Extent.x) / 2f &&
            Math.Abs(Center.y - other.Center.y) < (Extent.y + other.Extent.y) / 2f;
    }

    public static class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 point) =>
            Host.FindAll<BoxCollider2D>(false).FirstOrDefault(c => c.enabled && c.Contains(point));
    }

    // Editor drawing: nothing to do here.
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        private double playingUntil = -1;

        public bool isPlaying => Host.time < playingUntil;
        /// <summary>
        /// loop is ignored: isPlaying ends after one clip length, unlike Unity, where a looping
        /// source keeps playing.
        /// </summary>
        public void Play() { if (clip != null) playingUntil = Host.time + clip.length; }
        public void Stop() => playingUntil = -1;
        public void PlayOneShot(AudioClip oneShot) { if (oneShot != null) playingUntil = Math.Max(playingUntil, Host.time + oneShot.length); }
    }
}
