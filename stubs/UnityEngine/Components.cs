// Stand-in for the Unity engine: assets, attributes and built-in components (camera, sprites, animator,
// audio, 2D colliders and physics queries). Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute { public readonly string menuItem; public ContextMenu(string itemName) { menuItem = itemName; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    /// <summary>A blank placeholder picture with a name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    /// <summary>A clip that is never heard: only its name and length.</summary>
    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    /// <summary>Maps screen and world linearly by orthographicSize (half the visible height) and the Screen size.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public bool orthographic = true;
        public Color backgroundColor = Color.black;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        float Scale => 2 * orthographicSize / Screen.height;

        /// <summary>
        /// Every camera maps here as an unrotated orthographic one, whatever orthographic says, and
        /// z passes through unchanged. Unity projects perspective cameras and counts z as distance
        /// from the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            new Vector3(transform.position.x + (p.x - Screen.width / 2f) * Scale, transform.position.y + (p.y - Screen.height / 2f) * Scale, p.z);
        public Vector3 WorldToScreenPoint(Vector3 p) =>
            new Vector3((p.x - transform.position.x) / Scale + Screen.width / 2f, (p.y - transform.position.y) / Scale + Screen.height / 2f, p.z - transform.position.z);
    }

    /// <summary>
    /// Keeps no states or clips: SetTrigger calls the functions that the scene attached to that trigger
    /// (AddEvent), after their delay in scaled time, as a clip's animation events do.
    /// </summary>
    public class Animator : Behaviour
    {
        [Serializable]
        public class AnimationEvent
        {
            public string trigger;
            public float delay;
            public MonoBehaviour target;
            public string method;
        }

        [SerializeField] List<AnimationEvent> m_Events = new List<AnimationEvent>();
        public float speed = 1;
        /// <summary>The last trigger set, as the state the animator is in.</summary>
        public string lastTrigger;

        public void AddEvent(string trigger, float delay, MonoBehaviour target, string method) =>
            m_Events.Add(new AnimationEvent { trigger = trigger, delay = delay, target = target, method = method });

        public void SetTrigger(string name)
        {
            lastTrigger = name;
            foreach (AnimationEvent e in m_Events.Where(e => e.trigger == name))
            {
                AnimationEvent ev = e;
                Engine.After(ev.delay, () =>
                {
                    if (this && enabled && gameObject.activeInHierarchy && ev.target) Engine.Send(ev.target, ev.method);
                });
            }
        }
        /// <summary>
        /// Does nothing here, since triggers are not stored. In Unity it clears a trigger that is
        /// still waiting to be used.
        /// </summary>
        public void ResetTrigger(string name) { }
        public void Play(string stateName) { lastTrigger = stateName; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        public float pitch = 1;
        float _endsAt = float.MinValue, _paused = float.NaN;

        public bool isPlaying => clip != null && (loop ? _endsAt != float.MinValue : Time.time < _endsAt);
        public void Play() { if (isActiveAndEnabled) _endsAt = clip == null ? float.MinValue : Time.time + clip.length; }
        public void Stop() { _endsAt = float.MinValue; }
        public void Pause() { _paused = isPlaying ? _endsAt - Time.time : float.NaN; Stop(); }
        public void UnPause() { if (!float.IsNaN(_paused)) _endsAt = Time.time + _paused; _paused = float.NaN; }
        /// <summary>
        /// Plays nothing here and leaves isPlaying as it was. Unity plays the clip alongside
        /// whatever the source is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() => Stop();
    }

    /// <summary>
    /// Only BoxCollider2D overrides these tests, so in this stub no other collider shape is ever
    /// hit by Raycast or overlapped.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        /// <summary>
        /// A new collider is a trigger by default here, while in Unity it is not.
        /// </summary>
        public bool isTrigger = true;
        internal virtual bool Contains(Vector2 p) => false;
        internal virtual bool Overlaps(Collider2D other) => false;
    }

    /// <summary>An axis-aligned box at the object's position plus offset (rotation and scale are not applied).</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        Vector2 Center => (Vector2)transform.position + offset;
        internal override bool Contains(Vector2 p) =>
            Math.Abs(p.x - Center.x) <= size.x / 2 && Math.Abs(p.y - Center.y) <= size.y / 2;
        internal override bool Overlaps(Collider2D other) =>
            other is BoxCollider2D b && Math.Abs(Center.x - b.Center.x) <= (size.x + b.size.x) / 2
                                     && Math.Abs(Center.y - b.Center.y) <= (size.y + b.size.y) / 2;
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public float gravityScale = 1;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        static IEnumerable<Collider2D> Colliders() =>
            Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled);

        /// <summary>Only the point test that a zero direction asks for: the collider that holds the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            new RaycastHit2D { collider = Colliders().LastOrDefault(c => c.Contains(origin)), point = origin };

        /// <summary>After FixedUpdate: pairs that begin to overlap get OnTriggerEnter2D, each side with the other.</summary>
        internal static void Triggers(HashSet<(Collider2D, Collider2D)> overlaps)
        {
            // Unlike Unity, neither side of a pair needs a Rigidbody2D, and only the entering
            // message is sent: there is no OnTriggerStay2D or OnTriggerExit2D.
            List<Collider2D> all = Colliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && all[i].Overlaps(all[j]))
                        now.Add((all[i], all[j]));
            foreach (var (a, b) in now.Where(p => !overlaps.Contains(p)).ToList())
            {
                foreach (MonoBehaviour m in a.GetComponents<MonoBehaviour>()) if (a && b) Engine.Send(m, "OnTriggerEnter2D", b);
                foreach (MonoBehaviour m in b.GetComponents<MonoBehaviour>()) if (a && b) Engine.Send(m, "OnTriggerEnter2D", a);
            }
            overlaps.Clear();
            overlaps.UnionWith(now);
        }
    }
}
