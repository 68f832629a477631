// Stand-in for the Unity engine's value types and static services: vectors, colours, time, input,
// 2D ray hits, application paths, JSON and random numbers.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }

        /// <summary>
        /// Each channel is truncated without clamping, so 0.999 gives 254, whereas Unity clamps to
        /// 0..1 and rounds, giving 255.
        /// </summary>
        public static implicit operator Color32(Color c) => new Color32((byte)(c.r * 255), (byte)(c.g * 255), (byte)(c.b * 255), (byte)(c.a * 255));
        public override string ToString() => $"({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Touch[] touches = new Touch[0];

        public static int touchCount => touches.Length;

        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Mathf
    {
        public static int Min(int a, int b) => Math.Min(a, b);
        public static int Max(params int[] values) => values.Max();
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// A number from min up to, not including, max.
        /// </summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Physics2D
    {
        /// <summary>
        /// The nearest active box collider along the ray whose box holds the ray's x and y.
        /// </summary>
        public static RaycastHit2D GetRayIntersection(Ray ray)
        {
            // Only BoxCollider2D counts here; Unity's ray test covers every kind of 2D collider.
            Collider2D hit = Engine.SceneObjects
                .Where(o => o.activeInHierarchy && o.transform.position.z >= ray.origin.z)
                .Select(o => o.GetComponent<BoxCollider2D>())
                .Where(c => c != null && c.enabled && Holds(c, ray.origin))
                .OrderBy(c => c.transform.position.z)
                .FirstOrDefault();
            return new RaycastHit2D { collider = hit };
        }

        static bool Holds(BoxCollider2D box, Vector3 point)
        {
            Vector3 centre = box.transform.position;
            Vector3 scale = box.transform.localScale;
            return Math.Abs(point.x - centre.x) <= box.size.x * Math.Abs(scale.x) / 2
                && Math.Abs(point.y - centre.y) <= box.size.y * Math.Abs(scale.y) / 2;
        }
    }

    public static class Application
    {
        static string savePath = "save";

        /// <summary>
        /// The save folder the start sets, created when missing.
        /// </summary>
        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(savePath).FullName;
            set => savePath = value;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("url " + url);
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This stub gives the machine name rather than the per-device identifier Unity returns.
        /// </summary>
        public static string deviceUniqueIdentifier => Environment.MachineName;
    }

    public static class JsonUtility
    {
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// System.Text.Json also writes public properties, whereas Unity's JsonUtility writes only
        /// serialised fields.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        /// <summary>
        /// Text that is not JSON throws ArgumentException.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            try
            {
                return JsonSerializer.Deserialize<T>(json, options);
            }
            catch (JsonException e)
            {
                throw new ArgumentException(e.Message, e);
            }
        }
    }
}
