// Stand-in for the Unity engine's value types and helpers: only the members the game's scripts call.
namespace UnityEngine
{
    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        /// <summary>
        /// A zero vector gives NaN components here, where Unity's normalized returns Vector3.zero.
        /// </summary>
        public Vector3 normalized => this * (1 / System.MathF.Sqrt(x * x + y * y + z * z));
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * System.Math.Clamp(t, 0, 1);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public record struct Vector2(float x, float y)
    {
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public override string ToString() => $"({x}, {y})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color blue => new Color(0, 0, 1, 1);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>An int from min to max, max left out.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
    }
}
