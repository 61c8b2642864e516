// Stands in for Unity's built-in components and assets the game uses: Camera, Animation (PlayMode),
// ParticleSystem, Renderer and its kinds, AudioSource, AudioClip, TextMesh, Texture2D, Sprite and TextAsset.
// They keep the state the game reads back; nothing is drawn or heard (sounds are recorded in Engine.Events).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Gives any camera on an active object, whatever its tag and whether or not it is enabled;
        /// Unity needs an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return (Camera)FindObjectOfType(typeof(Camera)); }
        }

        // A pinhole projection with a 60 degree vertical field of view onto the screen's pixels.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float scale = Screen.height / 2f / (float)System.Math.Tan(System.Math.PI / 6);
            return new Vector3(Screen.width / 2f + v.x / v.z * scale, Screen.height / 2f + v.y / v.z * scale, v.z);
        }
    }

    public enum PlayMode
    {
        /// <summary>
        /// The mode is ignored by Play; Unity also has StopSameLayer.
        /// </summary>
        StopAll = 4
    }

    public class Animation : Behaviour
    {
        private Dictionary<string, float> clips = new Dictionary<string, float>();
        private string playing;
        private double playStart;

        /// <summary>
        /// Takes a name and a length in seconds instead of an AnimationClip; IsPlaying then stays
        /// true for that long after Play, as for a clip played once.
        /// </summary>
        public void AddClip(string name, float length)
        {
            clips[name] = length;
        }

        public bool Play(string animation)
        {
            if (!clips.ContainsKey(animation)) return false;
            playing = animation;
            playStart = Engine.time;
            return true;
        }

        public bool Play(string animation, PlayMode mode)
        {
            return Play(animation);
        }

        public bool IsPlaying(string name)
        {
            return playing == name && Engine.time - playStart < clips[name];
        }

        public void Stop()
        {
            playing = null;
        }
    }

    public class ParticleSystem : Component
    {
        public float duration { get; set; } = 1f;

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>
        /// Always true; in Unity it is true only while some camera renders the object.
        /// </summary>
        public bool isVisible
        {
            get { return true; }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        public void Play()
        {
            Engine.Record("sound", clip == null ? "" : clip.name);
        }

        public void Stop()
        {
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class Texture2D : Object
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public int width { get; private set; }

        public int height { get; private set; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            x = System.Math.Clamp(x, 0, width - 1);
            y = System.Math.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            return sprite;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }
}
