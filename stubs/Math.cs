// Stand-in for the Unity engine (not Unity's code): the vector, colour and maths types that src/ calls,
// written from those callers. Rotations turn about z only, which is all the 2D scripts do.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 right => new Vector2(1, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static Vector2 Scale(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDelta)
        {
            Vector2 d = target - current;
            float m = d.magnitude;
            return m <= maxDelta || m == 0 ? target : current + d / m * maxDelta;
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 back => new Vector3(0, 0, -1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
    }

    /// <summary>Stand-in rotation: an angle about z in degrees, the only axis the scripts turn.</summary>
    public struct Quaternion
    {
        internal float z;
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color magenta => new Color(1, 0, 1);
        public static Color clear => new Color(0, 0, 0, 0);
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
        public static Color HSVToRGB(float h, float s, float v)
        {
            float c = v * s, hp = (h % 1f) * 6f, x = c * (1 - Math.Abs(hp % 2 - 1)), m = v - c;
            float[] rgb = hp < 1 ? new[] { c, x, 0f } : hp < 2 ? new[] { x, c, 0f } : hp < 3 ? new[] { 0f, c, x }
                : hp < 4 ? new[] { 0f, x, c } : hp < 5 ? new[] { x, 0f, c } : new[] { c, 0f, x };
            return new Color(rgb[0] + m, rgb[1] + m, rgb[2] + m);
        }
        /// <summary>What the text screen prints: #RRGGBB, with AA appended when not opaque.</summary>
        public override string ToString()
        {
            // Prints hex, unlike Unity, whose Color.ToString gives the four channels as RGBA(...)
            // with three decimals each.
            int B(float f) => (int)Math.Round(Mathf.Clamp01(f) * 255);
            return $"#{B(r):X2}{B(g):X2}{B(b):X2}" + (a < 1 ? $"{B(a):X2}" : "");
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Sign(float f) => f >= 0 ? 1f : -1f;
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0, 1);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
        public static float MoveTowards(float current, float target, float maxDelta)
            => Math.Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
        /// <summary>The shortest signed turn from current to target, in -180..180.</summary>
        public static float DeltaAngle(float current, float target)
        {
            float d = (target - current) % 360f;
            if (d < 0) d += 360f;
            return d > 180f ? d - 360f : d;
        }

        /// <summary>Smooth value noise in 0..1: hashed lattice values blended with a smoothstep.</summary>
        public static float PerlinNoise(float x, float y)
        {
            // This is value noise, not Unity's gradient Perlin noise, so the same coordinates give
            // other numbers than Unity's Mathf.PerlinNoise does.
            int ix = (int)Math.Floor(x), iy = (int)Math.Floor(y);
            float fx = x - ix, fy = y - iy;
            float sx = fx * fx * (3 - 2 * fx), sy = fy * fy * (3 - 2 * fy);
            float top = LerpUnclamped(Lattice(ix, iy), Lattice(ix + 1, iy), sx);
            float bottom = LerpUnclamped(Lattice(ix, iy + 1), Lattice(ix + 1, iy + 1), sx);
            return LerpUnclamped(top, bottom, sy);
        }

        static float Lattice(int x, int y)
        {
            uint h = (uint)(x * 374761393 + y * 668265263);
            h = (h ^ (h >> 13)) * 1274126177;
            return ((h ^ (h >> 16)) & 0xFFFF) / 65535f;
        }
    }

    /// <summary>
    /// The one seedable generator the scripts draw from (xorshift128). Its state can be saved and
    /// restored, which the scripts rely on to replay seeded draws.
    /// </summary>
    public static class Random
    {
        [Serializable]
        public struct State
        {
            internal uint s0, s1, s2, s3;
        }

        static State current = Seeded(Environment.TickCount);

        public static State state { get => current; set => current = value; }

        public static void InitState(int seed) => current = Seeded(seed);

        static State Seeded(int seed)
        {
            // SplitMix32 spreads the seed over the four words, none of which may all be zero.
            uint z = (uint)seed;
            uint Next() { z += 0x9E3779B9; uint t = z; t = (t ^ (t >> 16)) * 0x85EBCA6B; t = (t ^ (t >> 13)) * 0xC2B2AE35; return t ^ (t >> 16); }
            var s = new State { s0 = Next(), s1 = Next(), s2 = Next(), s3 = Next() };
            if ((s.s0 | s.s1 | s.s2 | s.s3) == 0) s.s0 = 1;
            return s;
        }

        static uint NextUInt()
        {
            uint t = current.s0 ^ (current.s0 << 11);
            current.s0 = current.s1; current.s1 = current.s2; current.s2 = current.s3;
            current.s3 = current.s3 ^ (current.s3 >> 19) ^ t ^ (t >> 8);
            return current.s3;
        }

        /// <summary>0..1, both ends included.</summary>
        public static float value => (float)(NextUInt() / (double)uint.MaxValue);

        /// <summary>min included, max excluded; min when the range is empty.</summary>
        public static int Range(int min, int max) => max <= min ? min : min + (int)(NextUInt() % (uint)(max - min));

        /// <summary>Both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = value * 2 * Math.PI, radius = Math.Sqrt(value);
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }
}
