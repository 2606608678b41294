// Stand-in for the Unity engine's assets, animator, audio, renderers and plain 2D physics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
        public Material material;
    }

    public class SkinnedMeshRenderer : Component
    {
        public Mesh sharedMesh;

        /// <summary>
        /// Copies the mesh's vertices; there are no bones.
        /// </summary>
        public void BakeMesh(Mesh mesh) => mesh.vertices = (Vector3[])sharedMesh.vertices.Clone();
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play only marks the source as playing and prints the clip, so nothing is heard.
        /// isPlaying stays true until Stop, while Unity clears it once a non-looping clip ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            Engine.Print("play " + clip + (mute ? " (muted)" : ""));
        }

        public void Stop() => isPlaying = false;

        /// <summary>
        /// This only prints the clip and ignores position and volume, while Unity plays the clip
        /// from a temporary source at that point.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) => Engine.Print("sound " + clip);
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// The host's clip events: when a state plays, or a bool turns ("Show=false"), the message
        /// goes to this object after the delay, on unscaled time.
        /// </summary>
        public (string when, float delay, string message)[] clipEvents = new (string, float, string)[0];

        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void AddClipEvent(string when, float delay, string message) => clipEvents = clipEvents.Append((when, delay, message)).ToArray();

        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && (bool)value;

        public int GetInteger(string name) => parameters.TryGetValue(name, out var value) ? (int)value : 0;

        public void SetInteger(string name, int value) => parameters[name] = value;

        public void SetFloat(string name, float value) => parameters[name] = value;

        public void SetBool(string name, bool value)
        {
            bool changed = GetBool(name) != value;
            parameters[name] = value;

            if (changed)
            {
                Play(name + "=" + (value ? "true" : "false"));
            }
        }

        public void Play(string state)
        {
            foreach (var e in clipEvents.Where(e => e.when == state))
            {
                Engine.clipEvents.Add((this, Engine.unscaledTime + e.delay, e.message));
            }
        }
    }

    public enum ForceMode2D
    {
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public bool simulated = true;
        public bool isKinematic;
        public float gravityScale = 1f;
        public Vector2 velocity;

        /// <summary>
        /// The mass is 1, so an impulse adds itself to the velocity.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody2D>();

                    if (body != null)
                    {
                        return body;
                    }
                }

                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
    }

    public struct ContactPoint2D
    {
        public Collider2D collider;
        public Collider2D otherCollider;
    }

    public class Collision2D
    {
        /// <summary>
        /// collider is the other side's, otherCollider the receiver's own.
        /// </summary>
        public Collision2D(Collider2D collider, Collider2D otherCollider)
        {
            this.collider = collider;
            contacts = new[] { new ContactPoint2D { collider = collider, otherCollider = otherCollider } };
        }

        public Collider2D collider { get; }

        public ContactPoint2D[] contacts { get; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        /// <summary>
        /// Bodies fall; a pair of boxes that newly overlap, one at least on a simulated body, is told
        /// once. There is no collision response.
        /// </summary>
        internal static void Step()
        {
            var objects = Engine.Live().Where(g => g.activeInHierarchy).ToList();

            foreach (var body in objects.Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null && b.simulated && !b.isKinematic))
            {
                body.velocity += gravity * (body.gravityScale * Time.deltaTime);
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }

            var colliders = objects.SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(c => c.enabled)
                .Select(c => (collider: c, body: c.attachedRigidbody)).Where(c => c.body?.simulated ?? true).ToList();
            var overlaps = new HashSet<(int, int)>();
            var entered = new List<(Collider2D, Collider2D)>();

            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i].collider, colliders[j].collider);
                    var key = (Math.Min(a.id, b.id), Math.Max(a.id, b.id));

                    if (colliders[i].body != colliders[j].body && Overlap(a, b) && overlaps.Add(key) && !Engine.contacts.Contains(key))
                    {
                        entered.Add((a, b));
                    }
                }
            }

            Engine.contacts = overlaps;

            foreach (var (a, b) in entered)
            {
                Enter(a, b);
                Enter(b, a);
            }
        }

        /// <summary>
        /// Boxes are compared around the transforms' positions only, ignoring the collider offset,
        /// scale and rotation that Unity applies.
        /// </summary>
        static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            var d = a.transform.position - b.transform.position;
            return Math.Abs(d.x) * 2f < a.size.x + b.size.x && Math.Abs(d.y) * 2f < a.size.y + b.size.y;
        }

        static void Enter(Collider2D self, Collider2D other)
        {
            bool trigger = self.isTrigger || other.isTrigger;
            string method = trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D";
            object message = trigger ? other : new Collision2D(other, self);
            var body = self.attachedRigidbody?.gameObject;

            Engine.Send(self.gameObject, method, message);

            if (body != null && body != self.gameObject)
            {
                Engine.Send(body, method, message);
            }
        }
    }
}
