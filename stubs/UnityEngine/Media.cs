// Stand-in of the game engine (UnityEngine): camera, sprites, particles, textures and sound, with no
// rendering and no audio output. Each sound played is written to the log.
namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera; the main one is the first live camera tagged MainCamera.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (var c in Host.components)
                {
                    if (c is Camera cam && !cam.destroyed && cam.enabled && cam.gameObject.activeInHierarchy && cam.tag == "MainCamera") return cam;
                }
                return null;
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Only the camera's position is used and its rotation is ignored, in this method and in
        /// ScreenToWorldPoint; Unity projects through the camera's rotation as well.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            var p = transform.position;
            return new Vector3(
                (world.x - p.x) / (orthographicSize * aspect) * Screen.width / 2f + Screen.width / 2f,
                (world.y - p.y) / orthographicSize * Screen.height / 2f + Screen.height / 2f,
                world.z - p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            var p = transform.position;
            return new Vector3(
                p.x + (screen.x - Screen.width / 2f) / (Screen.width / 2f) * orthographicSize * aspect,
                p.y + (screen.y - Screen.height / 2f) / (Screen.height / 2f) * orthographicSize,
                p.z + screen.z);
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Unity sprites have no public constructor and are made with Sprite.Create; this stub
        /// builds one from a name and a size, and its bounds are centred at the origin.
        /// </summary>
        public Sprite(string name, Vector2 size)
        {
            this.name = name;
            bounds = new Bounds { size = size };
        }

        public Bounds bounds { get; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Color color = Color.white;
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }
    }

    /// <summary>
    /// Particles are not drawn; the system only knows whether it plays and at what rate it emits.
    /// </summary>
    public class ParticleSystem : Component
    {
        float rate = 10f;

        public bool isPlaying { get; private set; }
        public bool enableEmission { get; set; } = true;

        public struct MinMaxCurve
        {
            public float constantMax;
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public MinMaxCurve rate => new MinMaxCurve { constantMax = system.rate };
        }

        public EmissionModule emission => new EmissionModule { system = this };

        public void SetEmissionRate(float emissionRate)
        {
            rate = emissionRate;
        }

        public void Play(bool withChildren = true)
        {
            foreach (var ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) ps.isPlaying = true;
        }

        public void Stop(bool withChildren = true)
        {
            foreach (var ps in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) ps.isPlaying = false;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    /// <summary>
    /// Plays for its clip's length in real time, or until stopped when it loops.
    /// </summary>
    public class AudioSource : Behaviour
    {
        float startedAt;
        bool playing;

        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        public bool isPlaying => playing && clip != null && (loop || Time.unscaledTime - startedAt < clip.length);

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            startedAt = Time.unscaledTime;
            Host.Log($"Sound: {clip.name}{(loop ? " (loop)" : "")}");
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }
}
