// Stand-in for the Unity engine: textures, sprites, fonts, sound, particles and downloads.
// Nothing is drawn and no sound is played: textures keep their pixels, the audio source keeps its
// time, the particle system counts what it emits.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using NVorbis;
using StbImageSharp;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        private Color[] pixels;
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>Decodes JPEG or PNG data; rows run from the bottom up, as in Unity.</summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
            catch { return false; }
            width = image.Width;
            height = image.Height;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f);
                }
            return true;
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;

        /// <summary>There is no GPU to upload to.</summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect };
    }

    public class Font : Object { }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    /// <summary>Stand-in for the sound device: no sound, only the time that playing would take.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public float time { get; set; }

        public void Play() => isPlaying = clip != null;
        public void Pause() => isPlaying = false;

        internal void Advance(float delta)
        {
            if (!isPlaying) return;
            time += delta;
            if (time >= clip.length)
            {
                time = 0;
                isPlaying = false;
            }
        }
    }

    /// <summary>Stand-in for the renderer: nothing is drawn, the emitted particles are counted.</summary>
    public class ParticleSystem : Behaviour
    {
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public int particleCount { get; private set; }
        public void Emit(int count) => particleCount += count;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    /// <summary>A real HTTP GET in the background; the body is kept whatever the status.</summary>
    public class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        internal readonly Task<byte[]> download;

        public WWW(string url)
        {
            download = Task.Run(async () =>
            {
                try
                {
                    using HttpResponseMessage response = await client.GetAsync(url);
                    return await response.Content.ReadAsByteArrayAsync();
                }
                catch (Exception) { return new byte[0]; }
            });
            Host.Downloading(this);
        }

        public bool isDone => download.IsCompleted;
        public float progress => isDone ? 1f : 0.5f;
        public byte[] bytes => isDone ? download.Result : new byte[0];
        public int size => bytes.Length;

        /// <summary>The clip's length is the Ogg Vorbis file's duration.</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            using var reader = new VorbisReader(new MemoryStream(bytes), true);
            return new AudioClip { length = (float)reader.TotalTime.TotalSeconds };
        }

        public void Dispose() { }
    }
}
