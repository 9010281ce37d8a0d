// Stand-in for Unity's engine components and services (Unity cannot be had here): audio, camera,
// renderers, placeholder assets, colliders and Physics.OverlapSphere, Gizmos and Social sign-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A named blank placeholder with a length in seconds.</summary>
    public class AudioClip : Object
    {
        public readonly float length;
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        AudioClip current;
        double startedAt;
        bool playing;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;

        /// <summary>A new clip stops the one playing.</summary>
        public AudioClip clip
        {
            get => current;
            set
            {
                if (current != value)
                    playing = false;
                current = value;
            }
        }

        public void Play()
        {
            playing = current != null;
            startedAt = Engine.time;
        }

        public void Stop() => playing = false;

        public bool isPlaying => playing && current != null && (loop || Engine.time - startedAt < current.length);
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        internal override void OnCloned()
        {
            if (material != null)
                material = new Material { color = material.color };
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public float widthMultiplier = 1f;
        public bool useWorldSpace = true;
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        internal override void OnCloned()
        {
            base.OnCloned();
            points = (Vector3[])points.Clone();
        }
    }

    /// <summary>A named blank placeholder.</summary>
    public class Texture : Object
    {
        public Texture(string name) { this.name = name; }
    }

    /// <summary>A named blank placeholder.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    /// <summary>A sphere around its object's position.</summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public static class Physics
    {
        /// <summary>Colliders of active objects on a layer in the mask, within radius plus their own.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
            => Engine.Live().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .Select(g => g.GetComponent<Collider>())
                .Where(c => c != null && Vector3.Distance(c.transform.position, position) <= radius + c.radius)
                .ToArray();
    }

    /// <summary>Editor drawing only: does nothing in a player.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class RectTransform
    {
        public Vector2 sizeDelta;
    }

    /// <summary>The local user of the active social platform. No Google service is reached here.</summary>
    public class LocalUser
    {
        public bool authenticated { get; private set; }

        /// <summary>Answers on the next frame: signed in once Google Play Games is the active platform.</summary>
        public void Authenticate(Action<bool> callback)
        {
            Engine.NextFrame(() =>
            {
                authenticated = Social.playGamesActive;
                callback(authenticated);
            });
        }
    }

    public static class Social
    {
        internal static bool playGamesActive;
        public static LocalUser localUser { get; private set; } = new LocalUser();

        internal static void Reset()
        {
            playGamesActive = false;
            localUser = new LocalUser();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
        public Color color = Color.white;
        public RectTransform rectTransform { get; private set; } = new RectTransform();
        internal override void OnCloned() => rectTransform = new RectTransform { sizeDelta = rectTransform.sizeDelta };
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>A tap from the host lands on a world object, never on UI.</summary>
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();
        public bool IsPointerOverGameObject() => false;
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult { }
}
