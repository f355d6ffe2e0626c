// Stand-in for the Unity engine, not the engine itself: physics, rendering, animation, audio and
// particles keep plain state only. Nothing is solved, drawn or heard: the host reports the contacts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Impulse
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;

        /// <summary>
        /// An impulse adds force / mass to the velocity.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force / mass;
        }

        public void MovePosition(Vector3 position)
        {
            // Sets the position at once; Unity applies MovePosition during the next physics step.
            transform.position = position;
        }
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
        public Collision(Collider collider)
        {
            this.collider = collider;
        }

        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// There is no scene geometry to hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            return false;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
            if (ignore)
            {
                ignored.Add((collider1, collider2));
            }
            else
            {
                ignored.Remove((collider1, collider2));
                ignored.Remove((collider2, collider1));
            }
        }

        public static bool GetIgnoreCollision(Collider collider1, Collider collider2)
        {
            return ignored.Contains((collider1, collider2)) || ignored.Contains((collider2, collider1));
        }
    }

    public class MaterialPropertyBlock
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetVector(string name, Vector4 value)
        {
            values[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            values[name] = value;
        }

        public Vector4 GetVector(string name)
        {
            return values.TryGetValue(name, out object value) ? (Vector4)value : default;
        }

        public float GetFloat(string name)
        {
            return values.TryGetValue(name, out object value) ? (float)value : 0f;
        }
    }

    /// <summary>
    /// Keeps the property block values of the whole renderer and of each material index.
    /// </summary>
    public class Renderer : Component
    {
        private Dictionary<int, Dictionary<string, object>> blocks = new Dictionary<int, Dictionary<string, object>>();

        public bool enabled { get; set; } = true;

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            GetPropertyBlock(properties, -1);
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties, int materialIndex)
        {
            properties.values = new Dictionary<string, object>(blocks.TryGetValue(materialIndex, out var values) ? values : new Dictionary<string, object>());
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            SetPropertyBlock(properties, -1);
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex)
        {
            blocks[materialIndex] = new Dictionary<string, object>(properties.values);
        }

        internal override Object Copy()
        {
            var copy = (Renderer)base.Copy();
            copy.blocks = new Dictionary<int, Dictionary<string, object>>(blocks);
            return copy;
        }
    }

    public class LineRenderer : Renderer
    {
        private readonly Vector3[] positions = new Vector3[2];

        public float startWidth { get; set; }
        public float endWidth { get; set; }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    public class Light : Behaviour
    {
    }

    public class Camera : Behaviour
    {
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public struct LayerMask
    {
        /// <summary>
        /// The project's own layers; any other name gives -1.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            return layerName == "Team1" ? 8 : layerName == "Team2" ? 9 : -1;
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    /// <summary>
    /// Keeps its controller and parameters; a trigger reads as a bool that is set.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetTrigger(string name)
        {
            // The trigger stays set until something overwrites it; Unity clears a trigger once a
            // transition consumes it.
            parameters[name] = true;
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out object value) && (bool)value;
        }
    }

    /// <summary>
    /// Blank sound: a clip has a length and nothing to hear.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// A source plays until its clip's length has passed, or on and on with loop.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private float level = 1f;
        private bool playing;
        private float playingUntil;
        private float oneShotsUntil;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }

        public float volume
        {
            get => level;
            set => level = Mathf.Clamp01(value);
        }

        public bool isPlaying => playing && (loop || Time.time < playingUntil) || Time.time < oneShotsUntil;

        public void Play()
        {
            playing = true;
            playingUntil = Time.time + (clip != null ? clip.length : 0f);
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null)
                oneShotsUntil = Math.Max(oneShotsUntil, Time.time + clip.length);
        }

        public void Stop()
        {
            playing = false;
            oneShotsUntil = 0f;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only this system starts; Unity's Play() also starts the child particle systems by
        /// default.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        /// <summary>
        /// Only this system stops; Unity's Stop() also stops the child systems by default.
        /// </summary>
        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>
        /// The hit that the host delivered with OnParticleCollision: one event against the other
        /// object's collider, none where it has no collider.
        /// </summary>
        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            Collider collider = go.GetComponent<Collider>();
            if (collider != null)
                collisionEvents.Add(new ParticleCollisionEvent(collider));
            return collisionEvents.Count;
        }
    }

    public struct ParticleCollisionEvent
    {
        internal ParticleCollisionEvent(Component colliderComponent)
        {
            this.colliderComponent = colliderComponent;
        }

        public Component colliderComponent { get; }
    }
}
