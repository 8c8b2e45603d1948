// Stand-in for the Unity engine: the built-in components that the scripts use. Sounds are printed,
// as the stand-in's speakers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, AddForce on a hinged Rigidbody moves the connected body rather than itself,
    /// Collider is itself a box with a size, and AudioSource only prints what it plays.
    /// </summary>
    public enum ForceMode
    {
        Force,
        Impulse
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;
        public RigidbodyConstraints constraints;

        /// <summary>The body its hinge joins it to, if any: it hands its forces on to that body and
        /// does not move by itself.</summary>
        internal Rigidbody connected => GetComponent<HingeJoint>()?.connectedBody;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (connected != null)
            {
                connected.AddForce(force, mode);
                return;
            }
            velocity += force / mass * (mode == ForceMode.Impulse ? 1 : Time.deltaTime);
        }
    }

    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public class HingeJoint : Component
    {
        public Rigidbody connectedBody;
        public JointSpring spring;
        public bool useSpring;
    }

    /// <summary>A box of size, centred on its object.</summary>
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;
        public bool isTrigger;

        /// <summary>The rigidbody on this object or its nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; }

        internal Collision(GameObject other)
        {
            gameObject = other;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine(gameObject.name + " plays " + clip?.name);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Console.WriteLine(gameObject.name + " plays " + oneShot?.name);
        }
    }

    public class Material
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color color)
        {
            colors[name] = color;
        }

        public Color GetColor(string name) => colors.TryGetValue(name, out var color) ? color : Color.black;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
