// Stand-in for the Unity engine: cameras, the screen, the cursor, sprites and 2D colliders, with no renderer or window.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(theCamera => theCamera.enabled && theCamera.gameObject.tag == "MainCamera");

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3((position.x / Screen.width - rect.x) / rect.width, (position.y / Screen.height - rect.y) / rect.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 theViewport = ScreenToViewportPoint(position);
            float theAspect = rect.width * Screen.width / (rect.height * Screen.height);
            return transform.position + new Vector3((theViewport.x * 2 - 1) * orthographicSize * theAspect, (theViewport.y * 2 - 1) * orthographicSize, position.z);
        }
    }

    public record struct Resolution(int width, int height);

    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;
        public static bool fullScreen { get; private set; }
        public static Resolution currentResolution => new Resolution(1920, 1080);

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public enum CursorMode
    {
        Auto
    }

    public static class Cursor
    {
        public static Texture2D texture { get; private set; }

        /// <summary>
        /// Only the texture is kept and the hotspot and mode are ignored, whereas Unity uses the
        /// hotspot to place the click point.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
        }
    }

    public class Texture2D : Object
    {
        public readonly int width;
        public readonly int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (rect.x < 0 || rect.y < 0 || texture.width < rect.x + rect.width || texture.height < rect.y + rect.height)
            {
                throw new System.ArgumentException("Could not create sprite: the rect lies outside the texture");
            }
            return new Sprite();
        }
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public bool flipX;
    }

    public abstract class Collider2D : Behaviour
    {
        public abstract bool OverlapPoint(Vector2 point);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public override bool OverlapPoint(Vector2 point)
        {
            // Uses only the object's position and the box size; Unity's BoxCollider2D also applies
            // the collider offset and the transform's rotation and scale.
            Vector3 theCenter = transform.position;
            return System.Math.Abs(point.x - theCenter.x) <= size.x / 2 && System.Math.Abs(point.y - theCenter.y) <= size.y / 2;
        }
    }

    public record struct RaycastHit2D(Collider2D collider);

    public static class Physics2D
    {
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(theCollider => theCollider.enabled && theCollider.OverlapPoint(point)).OrderBy(theCollider => theCollider.transform.position.z).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The direction is ignored and only a collider at the origin is returned, whereas
            // Unity casts along the direction.
            return new RaycastHit2D(OverlapPointAll(origin).FirstOrDefault());
        }
    }
}
