// Stand-in for Unity's textures, sprites, fonts, asset bundles, audio, animation, camera, particle and collider classes (the
// engine is not on this machine): plain state, no drawing and no sound. Texture2D.LoadImage reads the
// size from a PNG or JPEG header; an AudioClip from Ogg Vorbis bytes gets its length from the stream.
using System;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5,
        RGBA32 = 4,
        DXT1 = 10,
        ETC2_RGBA8 = 47
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private byte[] _bytes;
        private Color32[] _pixels;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>Keeps the bytes and takes the size from a PNG or JPEG header; other data gives false and leaves the size as it was.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (data == null || !ReadSize(data, out w, out h)) return false;
            _bytes = data;
            _pixels = null;
            width = w;
            height = h;
            return true;
        }

        private static bool ReadSize(byte[] b, out int w, out int h)
        {
            w = h = 0;
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G' && b[12] == 'I' && b[13] == 'H')
            {
                w = BigEndian(b, 16, 4);
                h = BigEndian(b, 20, 4);
                return true;
            }
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return false;
            int i = 2;
            while (i + 9 < b.Length && b[i] == 0xFF)
            {
                byte marker = b[i + 1];
                if (marker == 0xC0 || marker == 0xC1 || marker == 0xC2)
                {
                    h = BigEndian(b, i + 5, 2);
                    w = BigEndian(b, i + 7, 2);
                    return true;
                }
                i += marker == 0xFF ? 1 : 2 + BigEndian(b, i + 2, 2);
            }
            return false;
        }

        private static int BigEndian(byte[] b, int at, int count)
        {
            int v = 0;
            for (int k = 0; k < count; k++) v = (v << 8) | b[at + k];
            return v;
        }

        /// <summary>Pixels are not decoded: a loaded image reads as blank pixels of its size.</summary>
        public Color32[] GetPixels32() { return (Color32[])(_pixels ?? new Color32[width * height]).Clone(); }
        public void SetPixels32(Color32[] colors) { _pixels = (Color32[])colors.Clone(); }
        public void Compress(bool highQuality) { }
        public void Apply() { }
    }

    public class Font : Object { }

    /// <summary>No bundle format is read: loading gives null, as Unity does for a file it cannot load.</summary>
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path) { return null; }
        public T LoadAsset<T>(string name) where T : Object { return null; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture };
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>Length = last page's granule position / the identification header's sample rate; 0 if not Ogg Vorbis.</summary>
        internal static AudioClip FromOgg(byte[] b)
        {
            var clip = new AudioClip();
            var latin = Encoding.GetEncoding(28591);
            int id = latin.GetString(b, 0, Math.Min(b.Length, 256)).IndexOf("\u0001vorbis", StringComparison.Ordinal);
            int tail = Math.Max(0, b.Length - 65536);
            int last = latin.GetString(b, tail, b.Length - tail).LastIndexOf("OggS", StringComparison.Ordinal);
            if (id >= 0 && last >= 0 && id + 16 <= b.Length && tail + last + 14 <= b.Length)
            {
                int rate = BitConverter.ToInt32(b, id + 12);
                long granule = BitConverter.ToInt64(b, tail + last + 6);
                if (rate > 0 && granule > 0) clip.length = (float)granule / rate;
            }
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public float time { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; time = 0f; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class AnimationClip : Object
    {
        public float length { get; private set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; } = new AnimationClip[0];
    }

    /// <summary>States are not played; the controller starts empty (no clips), as no controller asset is loaded.</summary>
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();

        public void Play(string stateName) { }
        public void SetTrigger(string name) { }
    }

    public class Camera : Behaviour { }

    /// <summary>Emits nothing, so no particle is ever alive.</summary>
    public class ParticleSystem : Component
    {
        public bool IsAlive() { return false; }
        public void Stop(bool withChildren) { }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider { }
}
