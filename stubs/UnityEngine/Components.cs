// Stand-in for the Unity engine's built-in components and assets. Nothing is drawn or heard: what
// the player would see or hear is printed, one line each.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Bounds bounds;

        /// <summary>
        /// Unity's Sprite has no public constructor and is made through Sprite.Create; this stub
        /// builds one directly from a name and a size.
        /// </summary>
        public Sprite(string name, float width = 1, float height = 1)
        {
            this.name = name;
            bounds.size = new Vector3(width, height, 0);
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;

        public void SetTrigger(string trigger)
        {
            Console.WriteLine("animation " + gameObject.name + " " + trigger);
        }

        /// <summary>
        /// This stub's ResetTrigger does nothing, while Unity's Animator.ResetTrigger clears a
        /// trigger that was set and not yet used.
        /// </summary>
        public void ResetTrigger(string trigger)
        {
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("sound " + clip.name);
        }
    }

    /// <summary>
    /// An orthographic camera over a fixed portrait screen of 1080 by 1920 pixels.
    /// </summary>
    public class Camera : Behaviour
    {
        public const float screenWidth = 1080, screenHeight = 1920;

        public float orthographicSize = 5;
        public Color backgroundColor;

        public float aspect => screenWidth / screenHeight;

        /// <summary>
        /// The active camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.SceneObjects
            .Where(o => o.activeInHierarchy && o.CompareTag("MainCamera"))
            .Select(o => o.GetComponent<Camera>())
            .FirstOrDefault(c => c != null && c.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (point.x / screenWidth - 0.5f) * 2 * orthographicSize * aspect,
                centre.y + (point.y / screenHeight - 0.5f) * 2 * orthographicSize, centre.z + point.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 centre = transform.position;
            return new Vector3(((point.x - centre.x) / (2 * orthographicSize * aspect) + 0.5f) * screenWidth,
                ((point.y - centre.y) / (2 * orthographicSize) + 0.5f) * screenHeight, point.z - centre.z);
        }
    }
}
