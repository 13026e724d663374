// Stand-in for Unity's engine (not Unity's code): the built-in components the game's scripts use.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Camera : Component
    {
        private static Camera current;
        public float orthographicSize = 5f;
        /// <summary>
        /// aspect is a fixed field here, whereas Unity derives it from the screen size.
        /// </summary>
        public float aspect = 16f / 9f;

        /// <summary>
        /// Returns and caches whichever Camera is found first, unlike Unity, which returns the
        /// first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => current != null ? current : current = FindObjectOfType<Camera>();

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(d.x / (2f * orthographicSize * aspect) + 0.5f, d.y / (2f * orthographicSize) + 0.5f, d.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, anchoredPosition, sizeDelta;

        // The size that sizeDelta gives (anchors that stretch are not reckoned).
        public Rect rect => new Rect(0f, 0f, sizeDelta.x, sizeDelta.y);
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
    }

    // A blank placeholder: there is no sound here.
    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only sets isPlaying, which stays true until Stop; in Unity a clip that does not
        /// loop ends on its own and isPlaying turns false.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public abstract class Collider2D : Component
    {
        internal abstract bool Overlaps(Collider2D other);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool Overlaps(Collider2D other) => other is CircleCollider2D c
            ? Vector3.Distance(transform.position, c.transform.position) < radius + c.radius
            : other.Overlaps(this);
    }

    // Turned with its transform; only a circle is tested against it, as no script needs two boxes.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        public Vector2 offset;

        internal override bool Overlaps(Collider2D other)
        {
            if (!(other is CircleCollider2D c))
            {
                return false;
            }
            Vector3 d = Quaternion.Inverse(transform.rotation) * (c.transform.position - transform.position) - (Vector3)offset;
            var nearest = new Vector3(Mathf.Clamp(d.x, -size.x / 2f, size.x / 2f), Mathf.Clamp(d.y, -size.y / 2f, size.y / 2f), d.z);
            return Vector3.Distance(nearest, d) < c.radius;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Action<Scene, LoadSceneMode> sceneLoaded;

        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
