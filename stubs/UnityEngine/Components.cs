// Stand-in for the Unity engine's built-in components and assets: Camera, SpriteRenderer, Animator, audio, textures, sprites,
// 2D box colliders and Social.localUser. Nothing is drawn and no sound is played: what a person would see or hear is recorded.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// Returns whatever Camera FindObjectOfType finds, unlike Unity, which returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Animator : Behaviour
    {
        string state = string.Empty;
        /// <summary>
        /// Only stores the state name and no animation runs, unlike Unity's Animator.
        /// </summary>
        public void Play(string stateName) { state = stateName; }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Only the name is kept, and length, channels, frequency and stream are ignored, unlike
        /// Unity, which allocates sample data of that size.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        // Each clip played once, with its volume: what a person would have heard.
        internal readonly List<KeyValuePair<AudioClip, float>> played = new List<KeyValuePair<AudioClip, float>>();
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!AudioListener.pause && volume * volumeScale > 0) played.Add(new KeyValuePair<AudioClip, float>(clip, volume * volumeScale));
        }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }

    public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }

    public class Texture2D : Object
    {
        Color[] pixels;
        public int width { get; private set; }
        public int height { get; private set; }
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height; this.format = format;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color(1, 1, 1, 1);
        }

        public Color[] GetPixels(int miplevel = 0) { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors, int miplevel = 0) { pixels = (Color[])colors.Clone(); }
        public void Apply() { }

        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            Color a = Color.Lerp(At(x0, y0), At(x0 + 1, y0), fx);
            Color b = Color.Lerp(At(x0, y0 + 1), At(x0 + 1, y0 + 1), fx);
            return Color.Lerp(a, b, fy);
        }
        Color At(int x, int y)
        {
            x = ((x % width) + width) % width; y = ((y % height) + height) % height;
            return pixels[y * width + x];
        }

        public byte[] GetRawTextureData()
        {
            byte[] data = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                byte[] c = { B(pixels[i].r), B(pixels[i].g), B(pixels[i].b), B(pixels[i].a) };
                if (format == TextureFormat.ARGB32) c = new[] { c[3], c[0], c[1], c[2] };
                Array.Copy(c, 0, data, i * 4, 4);
            }
            return data;
        }

        public void LoadRawTextureData(byte[] data)
        {
            // Data too short for every pixel fills only the leading pixels, unlike Unity, which
            // throws when too little data is given.
            for (int i = 0; i < pixels.Length && (i + 1) * 4 <= data.Length; i++)
            {
                int o = i * 4;
                if (format == TextureFormat.ARGB32) pixels[i] = new Color(data[o + 1] / 255f, data[o + 2] / 255f, data[o + 3] / 255f, data[o] / 255f);
                else pixels[i] = new Color(data[o] / 255f, data[o + 1] / 255f, data[o + 2] / 255f, data[o + 3] / 255f);
            }
        }
        static byte B(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255); }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot is ignored here, unlike Unity, which keeps it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// Boxes are compared axis-aligned around their transform positions, ignoring rotation and
        /// collider offset, both of which Unity's physics takes into account.
        /// </summary>
        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            Vector3 sa = transform.lossyScale, sb = other.transform.lossyScale;
            float w = (Math.Abs(size.x * sa.x) + Math.Abs(other.size.x * sb.x)) / 2, h = (Math.Abs(size.y * sa.y) + Math.Abs(other.size.y * sb.y)) / 2;
            return Math.Abs(a.x - b.x) < w && Math.Abs(a.y - b.y) < h;
        }
    }

    public static class Social
    {
        public static ILocalUser localUser { get; internal set; } = new LocalUser();
    }

    internal class LocalUser : ILocalUser
    {
        public string userName { get; set; }
        public bool authenticated { get; set; }
        public Texture2D image { get; set; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string userName { get; }
        bool authenticated { get; }
        Texture2D image { get; }
    }
}
