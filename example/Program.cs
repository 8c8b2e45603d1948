// The example: plays the host's part that Unity's scenes play. It builds the menu (build index 0)
// and the game (1) from the project's scripts, with blank art, then runs one frame per input line:
// the keys held, by Unity's names, separated by spaces; `click NAME` clicks an on-screen button.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds two scenes in code and drives them from standard input. Main registers Menu and Game as
/// the builders for build indices 0 and 1, asks for index 0 and runs one frame so that the menu
/// exists, then for each line either calls a click handler or passes the words on as held keys,
/// runs a frame, and prints a status line. The screen list and the clicks map are shared by the
/// builders and the loop, and each builder clears both first, because a scene load destroys every
/// object made before it. Game creates its objects first and then links the scripts by assigning
/// their fields.
/// </summary>
public static class Program
{
    /// <summary>
    /// UI objects made by Show, in creation order; destroyed ones are skipped when printing,
    /// because the Object bool conversion is false for them.
    /// </summary>
    static readonly List<GameObject> screen = new List<GameObject>();
    /// <summary>
    /// Click handlers keyed by button name; a click works only when an active object in screen has
    /// that name and this map holds a handler for it.
    /// </summary>
    static readonly Dictionary<string, Action> clicks = new Dictionary<string, Action>();

    public static void Main()
    {
        Engine.RegisterScene(0, Menu);
        Engine.RegisterScene(1, Game);
        // LoadScene only records the index; the frame on the next line ends by clearing the world
        // and calling Menu, so the menu exists before the first input line is read.
        SceneManager.LoadScene(0);
        Engine.Frame();
        string line;
        // Stops at end of input, or once a script has called Application.Quit.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            var keys = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Only a line of exactly two words that starts with "click" counts as a click; "click"
            // alone, or with more words, is taken as held keys.
            if (keys.Length == 2 && keys[0] == "click")
            {
                // Takes the first object with that name that is alive and active in the hierarchy;
                // Restart sits under the inactive SushiText, so "click Restart" prints "no button"
                // until SushiText is shown.
                var button = screen.FirstOrDefault(o => o && o.name == keys[1] && o.activeInHierarchy);
                if (button != null && clicks.ContainsKey(button.name))
                {
                    clicks[button.name]();
                }
                else
                {
                    Console.WriteLine("no button " + keys[1]);
                }
                // A click frame holds no keys, so keys from the line before count as released, and
                // GetKeyDown fires again for them on the next line.
                keys = new string[0];
            }
            // Read before the frame because Frame advances the time at its end; after the start-up
            // frame the first printed line shows 0.05s.
            float time = Time.time;
            Engine.Frame(keys);
            // This is null in the menu, or when the body is inactive or destroyed, and then the
            // position part is left out.
            var body = GameObject.FindWithTag("Player");
            var shown = screen.Where(o => o && o.activeInHierarchy).Select(o => o.GetComponent<Text>()?.text ?? o.name);
            // Invariant formatting keeps a dot as the decimal mark in any culture.
            Console.WriteLine(FormattableString.Invariant($"{time:F2}s ") + (body ? "body " + body.transform.position + " " : "") + "| " + string.Join(" | ", shown));
        }
    }

    /// <summary>
    /// The parent is set before the position, so x, y and z are taken relative to the parent, or as
    /// world coordinates when there is none.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var made = new GameObject(name);
        made.transform.parent = parent;
        made.transform.localPosition = new Vector3(x, y, z);
        return made;
    }

    /// <summary>
    /// Returns the object rather than the collider, so a call can be chained straight into a tag or
    /// AddComponent.
    /// </summary>
    static GameObject Box(GameObject solid, float x, float y, float z, bool trigger = false)
    {
        var box = solid.AddComponent<Collider>();
        box.size = new Vector3(x, y, z);
        box.isTrigger = trigger;
        return solid;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static PooledLevelTile Tile(GameObject prefab, int cost, int weight) => new PooledLevelTile { Prefab = prefab, Cost = cost, Weight = weight };

    /// <summary>A UI object: its text, or its name where it has none, shows while it is active.</summary>
    static Transform Show(string name, Transform parent, string text = null)
    {
        var shown = Make(name, parent);
        if (text != null)
        {
            shown.AddComponent<Text>().text = text;
        }
        // Only objects added here are printed by the loop or found for clicks.
        screen.Add(shown);
        return shown.transform;
    }

    static void Menu()
    {
        // Both collections outlive a scene load, while the objects in them were destroyed by it.
        screen.Clear();
        clicks.Clear();
        // Clicking Play hands build index 1 to the button script.
        var play = Show("Play", Make("Canvas").transform).gameObject.AddComponent<LoadLevelButton>();
        clicks["Play"] = () => play.OnButtonClick(1);
    }

    static void Game()
    {
        screen.Clear();
        clicks.Clear();
        var prefabs = Make("Prefabs").transform;
        // Every template under this object has activeInHierarchy false, so it is never updated,
        // collided with or found by tag.
        prefabs.gameObject.SetActive(false);
        var death = Clip("death music");

        var canvas = Make("Canvas").transform;
        // The three pickup icons start hidden; PickupManager receives them below.
        Transform shield = Show("ShieldIcon", canvas), autoPilot = Show("AutoPilotIcon", canvas), boost = Show("BoostIcon", canvas);
        shield.gameObject.SetActive(false);
        autoPilot.gameObject.SetActive(false);
        boost.gameObject.SetActive(false);
        var sushiText = Show("SushiText", canvas, "SUSHI!");
        Transform distance = Show("Distance", sushiText, "Distance : 0"), best = Show("Best", sushiText, "Best :");
        var restart = Show("Restart", sushiText).gameObject.AddComponent<LoadLevelButton>();
        restart.Restart = true;
        clicks["Restart"] = () => restart.OnButtonClick(1);
        // The handler is LoadScene's LoadingScene method itself, passed as a method group.
        clicks["Menu"] = Show("Menu", sushiText).gameObject.AddComponent<LoadScene>().LoadingScene;
        sushiText.gameObject.SetActive(false);

        var root = Make("Octopus");
        root.AddComponent<AudioSource>();
        // The body starts one unit above the Octopus root, with a 2 by 1 by 2 box; its Player tag
        // is what the loop uses to find it.
        var body = Box(Make("Body", root.transform, 0, 1), 2, 1, 2);
        body.tag = "Player";
        var bodyMass = body.AddComponent<Rigidbody>();
        bodyMass.mass = 60;
        var jump = body.AddComponent<Jump>();
        var pickups = body.AddComponent<PickupManager>();
        pickups.buttons[0] = 8;
        pickups.keyboardButtons = new[] { "space", "return" };
        pickups.ShieldIcon = shield;
        pickups.AutoPilotIcon = autoPilot;
        pickups.BoostIcon = boost;
        // Eight legs, spaced one unit apart along x from -3.5 to 3.5; each has an upper segment
        // 0.3 above the leg and a lower one 0.1 below it.
        for (int i = 0; i < 8; i++)
        {
            var leg = Make("Leg " + i, body.transform, i - 3.5f);
            foreach (bool upper in new[] { true, false })
            {
                var segment = Box(Make(upper ? "Upper" : "Lower", leg.transform, 0, upper ? 0.3f : -0.1f), 0.3f, 0.3f, 0.3f);
                segment.AddComponent<Rigidbody>();
                // Hinged to the body, so forces on a segment are passed to the body, and physics
                // does not move the segment by itself; as a child of the body it moves with it.
                segment.AddComponent<HingeJoint>().connectedBody = bodyMass;
                var joint = segment.AddComponent<LegJoint>();
                // Leg i takes the i-th character of the string as its key name, so leg 0 gets "a"
                // and leg 7 gets ";"; its index is kept as well.
                joint.TheButton = "asdfjkl;"[i].ToString();
                joint.TheOctoButton = i;
                joint.upper = upper;
                joint.JumpObject = body.transform;
                joint.particles = joint.particles2 = Make("Particles", prefabs).transform;
                joint.InkPlane = Make("Ink", prefabs).transform;
                joint.BloodPlane = Make("Blood", prefabs).transform;
                if (upper)
                {
                    segment.AddComponent<AudioSource>().clip = Clip("kick");
                    // Only upper segments get a kick sound and a visual leg with a Renderer.
                    joint.VisualLeg = Make("Visual leg", segment.transform).AddComponent<Renderer>().transform;
                }
            }
        }

        // Sheff is a wide 40 by 10 by 2 trigger that starts inactive at (10, 2, -30).
        var cook = Box(Make("Sheff", null, 10, 2, -30), 40, 10, 2, true);
        cook.SetActive(false);
        cook.AddComponent<AudioSource>();
        var sheff = cook.AddComponent<Sheff>();
        sheff.speed = 4;
        sheff.Player = body.transform;
        sheff.Knife = Make("Knife", cook.transform).transform;
        sheff.Knife.gameObject.SetActive(false);
        sheff.Knife2 = Make("Knife 2", cook.transform).transform;
        sheff.BloodPlane = Make("Blood", prefabs).transform;
        sheff.Swaearsounds = new[] { Clip("swear 1"), Clip("swear 2") };
        // Sheff and Jump share the death music and the end-of-run texts.
        sheff.DeathMusic = jump.DeathMusic = death;
        sheff.SushiText = jump.SushiText = sushiText;
        sheff.DistanceText = jump.DistanceText = distance;
        sheff.BestDistanceText = jump.BestDistanceText = best;
        jump.Sheff = cook.transform;

        // Makes a solid 10 by 1 by 10 floor template under Prefabs.
        GameObject Floored(string name) => Box(Make(name, prefabs), 10, 1, 10);
        var level = Make("LevelGenerator").AddComponent<LevelGenerator>();
        level.FloorTile = Floored("Floor tile");
        level.Chair = Make("Chair", prefabs);
        var knifeModule = Floored("Knife module");
        // The knife is a trigger tagged Death, three units above its floor module.
        var knife = Box(Make("Knife", knifeModule.transform, 0, 3), 6, 1, 8, true);
        knife.tag = "Death";
        knife.AddComponent<ChoppingKnife>().VerticalDelta = 2.5f;
        var beltModule = Floored("Belt module");
        var belt = Box(Make("Belt", beltModule.transform, 0, 1), 10, 2, 10, true).AddComponent<ConveyorBelt>();
        belt.normal = new Vector3(0, 0, -1);
        belt.velocity = 4;
        var gap = Make("Gap", prefabs);
        var plant = Make("Plant", gap.transform, 0, -3);
        plant.AddComponent<RandomlyAppear>().Chance = 0.7f;
        plant.AddComponent<RandomlyMove>().area = new Vector3(8, 0, 8);
        plant.AddComponent<RandomlyRotate>();
        Make("Crate", gap.transform, 0, -4).AddComponent<RandomlyRotate90>();
        // Each pool entry pairs a template with the Cost and Weight that the generator reads.
        level.TilePool = new[] { Tile(knifeModule, 5, 2), Tile(beltModule, 3, 2), Tile(gap, 2, 1) };
        // A null tag gives a plain plate tile; otherwise the tile is named after the tag and gets
        // a 6 by 2 by 6 trigger child carrying that tag, so Sushi("Boost") yields a "Boost" tile
        // with a Boost-tagged trigger.
        GameObject Sushi(string tag)
        {
            var tile = Floored(tag ?? "Plate tile");
            if (tag != null)
            {
                Box(Make(tag, tile.transform, 0, 1), 6, 2, 6, true).tag = tag;
            }
            return tile;
        }
        // The plain plate has weight 4 and each pickup tile has weight 1.
        level.SushiPool = new[] { Tile(Sushi(null), 1, 4), Tile(Sushi("Shield"), 1, 1), Tile(Sushi("AutoPilot"), 1, 1), Tile(Sushi("Boost"), 1, 1) };

        var ambient = Make("Ambient");
        ambient.AddComponent<AudioSource>().clip = Clip("restaurant");
        ambient.AddComponent<DelayAudio>();
        // The camera starts at (0, 6, -10) and follows the body.
        Make("Camera", null, 0, 6, -10).AddComponent<SmoothFollow>().target = body.transform;
    }
}
