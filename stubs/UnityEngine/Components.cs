// Stand-in for the Unity engine's built-in components: Rigidbody (velocity carried into position, no physics simulation),
// colliders, Collision, ParticleSystem, audio, Renderer, Material, SpriteRenderer, Sprite and Canvas. Nothing is drawn or heard.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1f;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse) velocity += force / mass;
            else if (mode == ForceMode.VelocityChange) velocity += force;
            else velocity += force * Time.fixedDeltaTime / (mode == ForceMode.Force ? mass : 1f);
        }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        /// <summary>The fixed step: velocity carried into position, unless kinematic or frozen.</summary>
        internal void Step(float dt)
        {
            if (isKinematic) return;
            Vector3 v = velocity * dt;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            transform.position += v;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    /// <summary>rpm and isGrounded are the host's to set, since no wheel turns here.</summary>
    public class WheelCollider : Collider
    {
        public float motorTorque, brakeTorque, radius = 0.5f;
        public float rpm { get; set; }
        public bool isGrounded { get; set; } = true;
    }

    /// <summary>What OnCollisionEnter receives; the host makes one for the object that was hit.</summary>
    public class Collision
    {
        readonly GameObject other;
        public Collision(GameObject other) { this.other = other; }
        public GameObject gameObject { get { return other; } }
        public Transform transform { get { return other.transform; } }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;

        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Clear() { }
        /// <summary>With withChildren, a particle system among its children that plays keeps it alive too.</summary>
        public bool IsAlive(bool withChildren = true)
        {
            return playing || withChildren && GetComponentsInChildren<ParticleSystem>().Any(child => child.playing);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        [NonSerialized] bool playing;

        public bool isPlaying { get { return playing; } }
        /// <summary>The clip of the last PlayOneShot, for the host to see what was heard.</summary>
        public AudioClip lastOneShot { get; private set; }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip oneShot) { lastOneShot = oneShot; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { color = source.color; name = source.name; }
    }

    /// <summary>material and materials give this renderer's own instances, made from the shared ones on first use.</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] bool instanced;

        public Material sharedMaterial
        {
            get { return sharedMaterials.FirstOrDefault(); }
            set { sharedMaterials = new[] { value }; instanced = false; }
        }
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterials = new[] { value }; instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])sharedMaterials.Clone(); }
            set { sharedMaterials = (Material[])value.Clone(); instanced = true; }
        }
        void Instance()
        {
            if (instanced) return;
            sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
            instanced = true;
        }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Canvas : Behaviour
    {
        public bool pixelPerfect;
    }
}
