// Stand-in for the Unity engine: its vectors, rectangles, colours and maths.
using System;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => default;

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public record struct Vector2Int(int x, int y)
    {
        /// <summary>
        /// Any index other than 0 gives y here, where Unity throws for an index outside 0 and 1;
        /// index 5, for example, returns y.
        /// </summary>
        public int this[int index] => index == 0 ? x : y;
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return a + b * -1;
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return a * d;
        }
    }

    public record struct Rect(float x, float y, float width, float height)
    {
        public bool Contains(Vector2 point)
        {
            return x <= point.x && point.x < x + width && y <= point.y && point.y < y + height;
        }
    }

    public record struct Color(float r, float g, float b, float a);

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max)
        {
            return Math.Clamp(value, min, max);
        }

        public static float Clamp(float value, float min, float max)
        {
            return Math.Clamp(value, min, max);
        }

        public static float Clamp01(float value)
        {
            return Math.Clamp(value, 0f, 1f);
        }

        public static int RoundToInt(float f)
        {
            return (int)MathF.Round(f);
        }

        public static float Log(float f, float p)
        {
            return MathF.Log(f, p);
        }

        public static float Pow(float f, float p)
        {
            return MathF.Pow(f, p);
        }

        public static float Repeat(float t, float length)
        {
            // Unity also clamps this result to the range 0 through length; the stub does not.
            return t - MathF.Floor(t / length) * length;
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        public static float LerpAngle(float a, float b, float t)
        {
            float theDelta = Repeat(b - a, 360);
            return Lerp(a, a + (theDelta > 180 ? theDelta - 360 : theDelta), t);
        }
    }

    public static class Random
    {
        private static readonly System.Random itsRandom = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return itsRandom.Next(minInclusive, maxExclusive);
        }
    }
}
