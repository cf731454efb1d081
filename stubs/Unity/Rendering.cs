// Stand-in for part of Unity's engine: renderers, sprites, textures, materials, shaders and particle systems.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1 }
    public enum TextureFormat { RGB24 = 3 }
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    /// <summary>A texture with a size only; its pixels are blank.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Takes the size of PNG or JPEG data; false when the data is neither.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = BigEndian(data, 16, 4);
                height = BigEndian(data, 20, 4);
                return true;
            }
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8) return false;
            // JPEG: walk the segments to a start-of-frame marker (C0..CF but C4, C8, CC).
            int i = 2;
            while (i + 9 < data.Length && data[i] == 0xFF)
            {
                byte marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = BigEndian(data, i + 5, 2);
                    width = BigEndian(data, i + 7, 2);
                    return true;
                }
                i += 2 + BigEndian(data, i + 2, 2);
            }
            return false;
        }

        static int BigEndian(byte[] data, int at, int count)
        {
            int v = 0;
            for (int k = 0; k < count; k++) v = (v << 8) | data[at + k];
            return v;
        }

        /// <summary>A real PNG file of this size, every pixel black.</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
            byte[] header = new byte[13];
            PutBigEndian(header, 0, (uint)width);
            PutBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 2;
            WriteChunk(png, "IHDR", header);
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                z.Write(new byte[height * (1 + width * 3)]);
            WriteChunk(png, "IDAT", pixels.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void PutBigEndian(byte[] buffer, int at, uint v)
        {
            buffer[at] = (byte)(v >> 24);
            buffer[at + 1] = (byte)(v >> 16);
            buffer[at + 2] = (byte)(v >> 8);
            buffer[at + 3] = (byte)v;
        }

        static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] chunk = new byte[12 + data.Length];
            PutBigEndian(chunk, 0, (uint)data.Length);
            for (int k = 0; k < 4; k++) chunk[4 + k] = (byte)type[k];
            Array.Copy(data, 0, chunk, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int k = 4; k < 8 + data.Length; k++)
            {
                crc ^= chunk[k];
                for (int bit = 0; bit < 8; bit++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            PutBigEndian(chunk, 8 + data.Length, ~crc);
            png.Write(chunk);
        }
    }

    /// <summary>A part of a texture shown in the world at pixelsPerUnit pixels a unit.</summary>
    public class Sprite : Object
    {
        Vector2 pivot01 = new Vector2(0.5f, 0.5f);
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        /// <summary>Local bounds in world units, around the pivot.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                return new Bounds(new Vector3((0.5f - pivot01.x) * size.x, (0.5f - pivot01.y) * size.y, 0f), size);
            }
        }

        /// <param name="pivot">The pivot relative to the rect, (0.5, 0.5) for the centre.</param>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot01 = pivot, pixelsPerUnit = pixelsPerUnit, name = "" };
        }

        /// <summary>A blank sprite of width × height pixels, pivot at the centre (art loaded from Resources or left empty in a scene).</summary>
        public static Sprite CreatePlaceholder(string name, float width, float height, float pixelsPerUnit = 100f)
        {
            Texture2D texture = new Texture2D((int)width, (int)height, TextureFormat.RGB24, false) { name = name };
            Sprite sprite = Create(texture, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f), pixelsPerUnit);
            sprite.name = name;
            return sprite;
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    /// <summary>Keeps the shader and the values set on it.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Shader shader;

        Material() { }
        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "" : shader.name;
        }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public class Renderer : Component
    {
        Material shared, own;
        public int sortingOrder;

        /// <summary>This renderer's own copy of its material, made on first use, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (own == null) own = shared = shared != null ? new Material(shared) : new Material(Shader.Find("Sprites/Default"));
                return own;
            }
            set { shared = value; own = null; }
        }

        /// <summary>The world box around a local rectangle (center, size) of transform t: its transformed corners' extent.</summary>
        internal static Bounds WorldBounds(Transform t, Vector2 center, Vector2 size)
        {
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            for (int k = 0; k < 4; k++)
            {
                Vector3 p = t.TransformPoint(new Vector3(center.x + (k % 2 == 0 ? -0.5f : 0.5f) * size.x, center.y + (k < 2 ? -0.5f : 0.5f) * size.y, 0f));
                minX = Math.Min(minX, p.x);
                minY = Math.Min(minY, p.y);
                maxX = Math.Max(maxX, p.x);
                maxY = Math.Max(maxY, p.y);
            }
            return new Bounds(new Vector3((minX + maxX) / 2f, (minY + maxY) / 2f, t.position.z), new Vector3(maxX - minX, maxY - minY, 0f));
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public SpriteMaskInteraction maskInteraction;

        /// <summary>The sprite's box in the world (scale, rotation and position of the transform); empty without a sprite.</summary>
        public Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = sprite.bounds;
                return WorldBounds(transform, local.center, local.size);
            }
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public void SetPositions(Vector3[] positions) { this.positions = (Vector3[])positions.Clone(); }
    }

    public class TrailRenderer : Renderer
    {
        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Gradient colorGradient = new Gradient();
    }

    public class ParticleSystemRenderer : Renderer
    {
        public SpriteMaskInteraction maskInteraction;
    }

    /// <summary>
    /// Emits no particles: it keeps its settings and plays from when it is first seen (play on awake)
    /// for duration seconds plus the particles' lifetime, or for ever when looping.
    /// </summary>
    public class ParticleSystem : Component
    {
        bool loop = true;
        float duration = 5f;
        MinMaxCurve startLifetime = 5f;
        MinMaxGradient startColor = new MinMaxGradient(Color.white, Color.white);
        int maxParticles = 1000;
        MinMaxCurve rateOverTime = 10f;
        GameObject playingOn;
        float playStart;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        /// <summary>No particles are kept, so there are none to remove.</summary>
        public void Clear() { }

        public bool IsAlive()
        {
            // A clone made by Instantiate starts its own play.
            if (playingOn != gameObject)
            {
                playingOn = gameObject;
                playStart = Time.time;
            }
            return loop || Time.time - playStart < duration + startLifetime.constantMax;
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }

            public bool loop { get { return system.loop; } set { system.loop = value; } }
            public float duration { get { return system.duration; } set { system.duration = value; } }
            public MinMaxCurve startLifetime { get { return system.startLifetime; } set { system.startLifetime = value; } }
            public MinMaxGradient startColor { get { return system.startColor; } set { system.startColor = value; } }
            public int maxParticles { get { return system.maxParticles; } set { system.maxParticles = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve rateOverTime { get { return system.rateOverTime; } set { system.rateOverTime = value; } }
        }

        public struct MinMaxCurve
        {
            public float constantMin;
            public float constantMax;

            public MinMaxCurve(float constant) { constantMin = constantMax = constant; }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient
        {
            public Color colorMin;
            public Color colorMax;

            public MinMaxGradient(Color min, Color max)
            {
                colorMin = min;
                colorMax = max;
            }
        }
    }
}
