// Plain stand-in for the UnityEngine types that Plugin.cs uses. The real engine replaces it.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color white => new() { r = 1, g = 1, b = 1, a = 1 };
    }

    public static class Random
    {
        private static readonly System.Random rng = new();
        /// <summary>
        /// NextDouble never gives 1, while Unity's Random.value can.
        /// </summary>
        public static float value => (float)rng.NextDouble();
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Max(0f, Math.Min(1f, t));
        public static float Max(float a, float b) => Math.Max(a, b);
    }
}
