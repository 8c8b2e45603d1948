using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in has one world per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Records the copies made of the object it is on, as they wake.</summary>
public class Recorded : MonoBehaviour
{
    public static readonly List<Recorded> all = new List<Recorded>();

    void Awake()
    {
        all.Add(this);
    }
}

/// <summary>Each test starts from an empty world and builds what it needs as a scene would.</summary>
public abstract class World
{
    protected World()
    {
        Engine.Reset();
        Recorded.all.Clear();
    }

    protected static GameObject Make(string name, Vector3 position = default(Vector3))
    {
        var made = new GameObject(name);
        made.transform.position = position;
        return made;
    }

    /// <summary>An object kept out of play under an inactive holder, as a prefab is.</summary>
    protected static GameObject Prefab(string tag)
    {
        var prefab = Make(tag);
        prefab.tag = tag;
        prefab.transform.parent = Make("Prefabs").transform;
        prefab.transform.parent.gameObject.SetActive(false);
        return prefab;
    }

    protected static T With<T>(string name, Vector3 position = default(Vector3)) where T : Component, new()
    {
        return Make(name, position).AddComponent<T>();
    }

    protected static Collider Box(string name, Vector3 position, Vector3 size, bool trigger = false, string tag = "Untagged")
    {
        var box = With<Collider>(name, position);
        box.size = size;
        box.isTrigger = trigger;
        box.gameObject.tag = tag;
        return box;
    }

    /// <summary>The creature's leg segments: upper, then lower, leg by leg.</summary>
    protected readonly List<LegJoint> Segments = new List<LegJoint>();

    /// <summary>The creature as the game scene joins it: the root with its music, the body tagged
    /// Player with its power-ups (keys space and return), the end screen, the hidden cook, and
    /// legs, each a container with an upper and a lower segment, on the keys in order.</summary>
    protected Jump Creature(Vector3 position, int legs = 0)
    {
        var root = With<AudioSource>("Octopus");
        var jump = With<Jump>("Body", position);
        jump.transform.parent = root.transform;
        jump.gameObject.tag = "Player";
        var body = jump.gameObject.AddComponent<Rigidbody>();
        jump.gameObject.AddComponent<Collider>();
        var pickups = jump.gameObject.AddComponent<PickupManager>();
        pickups.keyboardButtons = new[] { "space", "return" };
        pickups.ShieldIcon = Make("Shield").transform;
        pickups.AutoPilotIcon = Make("AutoPilot").transform;
        pickups.BoostIcon = Make("Boost").transform;
        jump.SushiText = Make("SushiText").transform;
        jump.DistanceText = With<Text>("Distance").transform;
        jump.BestDistanceText = With<Text>("Best").transform;
        jump.DistanceText.parent = jump.BestDistanceText.parent = jump.SushiText;
        jump.SushiText.gameObject.SetActive(false);
        jump.Sheff = Make("Sheff").transform;
        jump.Sheff.gameObject.SetActive(false);
        jump.DeathMusic = new AudioClip { name = "death" };
        for (int i = 0; i < legs; i++)
        {
            var leg = Make("Leg", position + new Vector3(2 * i - 5, 0, 0)).transform;
            leg.parent = jump.transform;
            foreach (var upper in new[] { true, false })
            {
                var segment = With<Rigidbody>(upper ? "Upper" : "Lower", leg.position + new Vector3(0, upper ? 0 : -0.5f, 0));
                segment.transform.parent = leg;
                segment.gameObject.AddComponent<Collider>().size = Vector3.one * 0.4f;
                segment.gameObject.AddComponent<HingeJoint>().connectedBody = body;
                segment.gameObject.AddComponent<AudioSource>();
                var joint = segment.gameObject.AddComponent<LegJoint>();
                joint.upper = upper;
                joint.TheButton = "asdfjkl;"[i].ToString();
                joint.TheOctoButton = i;
                joint.JumpObject = jump.transform;
                joint.VisualLeg = With<Renderer>("Visual").transform;
                joint.particles = joint.particles2 = Prefab("Particles").transform;
                joint.InkPlane = Prefab("Ink").transform;
                joint.BloodPlane = Prefab("Blood").transform;
                Segments.Add(joint);
            }
        }
        return jump;
    }

    /// <summary>What the action prints on standard output.</summary>
    protected static string Printed(Action act)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            act();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected static void Frames(int count, params string[] keys)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(keys);
        }
    }
}
