/*
 * Plays the creature from World.Creature through keys passed to Engine.Frame, one array per frame,
 * covering the eight-key jump, escape, falling, the cook's appearance, leg kicks and the level
 * generator. Results are read from velocity, object activity, texts, stored scores and the
 * Recorded list.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CreatureTests : World
{
    static readonly string[] EightKeys = { "a", "s", "d", "f", "j", "k", "l", ";" };

    [Fact]
    public void AllEightKeysWithinTheWindowJumpOnceBelowFive()
    {
        Box("Floor", Vector3.zero, new Vector3(100, 1, 100));
        var body = Creature(new Vector3(0, 1, 0)).GetComponent<Rigidbody>();
        body.mass = 100;
        Engine.Frame();
        // Four keys in one frame and four in the next still count as all eight, setting upward
        // velocity to exactly 2.
        Engine.Frame(EightKeys.Take(4).ToArray());
        Engine.Frame(EightKeys.Skip(4).ToArray());
        Assert.Equal(2, body.velocity.y);
        // Two more frames holding all eight start no second jump.
        Frames(2, EightKeys);
        Assert.InRange(body.velocity.y, 0, 1.9f);
        Frames(40);
        Engine.Frame(EightKeys.Take(7).ToArray());
        Assert.Equal(0, body.velocity.y);
        Frames(10);
        // Lifted to y 6 the body is airborne, so eight keys leave it falling.
        body.transform.position = new Vector3(0, 6, 0);
        Engine.Frame(EightKeys);
        Assert.True(body.velocity.y < 0);
    }

    [Fact]
    public void EscapeQuits()
    {
        Creature(new Vector3(0, 1, 0));
        Engine.Frame("escape");
        Assert.True(Application.hasQuit);
    }

    /// <summary>
    /// With no stored best the run's 35 is saved; a stored 99 is kept.
    /// </summary>
    [Theory]
    [InlineData(0f, 35f)]
    [InlineData(99f, 99f)]
    public void FallingEndsTheRunAfterHalfASecond(float best, float kept)
    {
        PlayerPrefs.SetFloat("Player Score", best);
        var jump = Creature(new Vector3(0, -2, 347));
        var music = jump.transform.parent.GetComponent<AudioSource>();
        // Ten frames in, the death music has not started; the eleventh frame ends the run.
        Frames(10);
        Assert.False(music.isPlaying);
        Engine.Frame();
        Assert.Equal(jump.DeathMusic, music.clip);
        Assert.True(music.isPlaying);
        Assert.True(jump.SushiText.gameObject.active);
        Assert.Equal("Distance : 35", jump.DistanceText.GetComponent<Text>().text);
        Assert.Equal(kept, PlayerPrefs.GetFloat("Player Score"));
    }

    [Fact]
    public void CookShowsOncePastTwoHundred()
    {
        Box("Floor", Vector3.zero, new Vector3(100, 1, 1000));
        // z 199 then 201 put the body on either side of 200, where the cook appears.
        var jump = Creature(new Vector3(0, 1, 199));
        Engine.Frame();
        Assert.False(jump.Sheff.gameObject.active);
        jump.transform.position = new Vector3(0, 1, 201);
        Engine.Frame();
        Assert.True(jump.Sheff.gameObject.active);
    }

    [Fact]
    public void LegKicksOncePerFireRateAndSwingsWhileHeld()
    {
        Box("Floor", Vector3.zero, new Vector3(100, 1, 100));
        Box("Ledge", new Vector3(200, 3, 0), new Vector3(100, 1, 100));
        Box("Shelf", new Vector3(400, 5, 0), new Vector3(100, 1, 100));
        var body = Creature(new Vector3(0, 1, 0), 1).GetComponent<Rigidbody>();
        body.mass = 10;
        // Recorded on each segment's ink prefab counts the ink copies that kicks spawn.
        Segments.ForEach(s => s.InkPlane.gameObject.AddComponent<Recorded>());
        var upper = Segments[0];
        var glow = upper.VisualLeg.GetComponent<Renderer>().material;
        Engine.Frame();
        Engine.Frame("a");
        Assert.Equal(new Vector3(5, 5, 12), body.velocity);
        var sound = upper.GetComponent<AudioSource>();
        Assert.True(sound.isPlaying);
        Assert.InRange(sound.pitch, 0.25f, 0.9f);
        Assert.NotNull(GameObject.FindWithTag("Particles"));
        Assert.Equal(35, Math.Abs(upper.GetComponent<HingeJoint>().spring.targetPosition));
        Assert.True(upper.GetComponent<HingeJoint>().useSpring);
        Assert.Equal(Color.blue, glow.GetColor("_EmissionColor"));
        // A frame after release the spring is off, the glow is black again, and the kick's ink is
        // counted twice.
        Engine.Frame();
        Assert.Equal(2, Recorded.all.Count);
        Assert.False(upper.GetComponent<HingeJoint>().useSpring);
        Assert.Equal(Color.black, glow.GetColor("_EmissionColor"));
        // A kick straight after the first is inside the fire rate and does nothing.
        Kick(body, new Vector3(0, 1, 0));
        Assert.Equal(Vector3.zero, body.velocity);
        Frames(10);
        Kick(body, new Vector3(200, 4, 0));
        Assert.Equal(new Vector3(0, 5, 12), body.velocity);
        Frames(10);
        Kick(body, new Vector3(400, 6, 0));
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.Equal(2, Recorded.all.Count);
    }

    /// <summary>Sets the body at rest at position, then kicks leg a.</summary>
    static void Kick(Rigidbody body, Vector3 position)
    {
        // Zeroing velocity leaves only the kick's effect to measure, and the keyless frame first
        // makes the "a" frame a fresh press.
        body.transform.position = position;
        body.velocity = Vector3.zero;
        Engine.Frame();
        Engine.Frame("a");
    }

    [Fact]
    public void TrackIsBuiltAheadInSectionsAndRemovedBehind()
    {
        var generator = With<LevelGenerator>("Level");
        generator.FloorTile = Prefab("Floor");
        generator.Chair = Prefab("Chair");
        // The module of weight 0 must never be drawn, only the one of weight 1.
        var modules = new[] { Prefab("Drawn"), Prefab("Never") };
        generator.TilePool = new[]
        {
            new PooledLevelTile { Cost = 5, Weight = 1, Prefab = modules[0] },
            new PooledLevelTile { Cost = 5, Weight = 0, Prefab = modules[1] },
        };
        generator.SushiPool = new[] { new PooledLevelTile { Cost = 1, Weight = 1, Prefab = Prefab("Sushi") } };
        foreach (var prefab in modules.Concat(new[] { generator.FloorTile, generator.SushiPool[0].Prefab }))
        {
            prefab.AddComponent<Recorded>();
        }
        var player = Make("Player");
        player.tag = "Player";
        var log = Printed(() =>
        {
            Frames(3);
            var tiles = Recorded.all.Where(r => r.gameObject.name == "Floor" || r.gameObject.name == "Sushi").ToList();
            Assert.Equal(6, tiles.Count(t => t.transform.position.z < 20));
            Assert.DoesNotContain(tiles, t => t.gameObject.name == "Sushi" && t.transform.position.z < 20);
            Assert.DoesNotContain(Recorded.all, r => r.gameObject.name == "Never");
            var drawn = Recorded.all.Where(r => r.gameObject.name == "Drawn").ToList();
            // 2 + 7 + 17 = 26 drawn modules, each sharing its z row with exactly two tiles, none
            // of them at its x.
            Assert.Equal(2 + 7 + 17, drawn.Count);
            Assert.All(drawn, m =>
            {
                var row = tiles.Where(t => t.transform.position.z == m.transform.position.z).ToList();
                Assert.Equal(2, row.Count);
                Assert.DoesNotContain(row, t => t.transform.position.x == m.transform.position.x);
            });
            player.transform.position = new Vector3(0, 0, 75);
            Frames(2);
            // With the player at z 75, tiles below z 20 are destroyed and read false through
            // Unity's object bool conversion, while the rest remain.
            Assert.All(tiles, t => Assert.Equal(t.transform.position.z >= 20, (bool)t));
            player.transform.position = new Vector3(0, 0, 299);
            Engine.Frame();
        });
        // Section 4 is generated only once the player reaches z 300.
        Assert.DoesNotContain("#4", log);
        player.transform.position = new Vector3(0, 0, 300);
        log += Printed(() => Engine.Frame());
        // Sections log their budgets 10, 35, 85, 160, with the gaps growing by 25 each time.
        foreach (var budget in new[] { "#1 (10 ", "#2 (35 ", "#3 (85 ", "#4 (160 " })
        {
            Assert.Contains("Generated section " + budget, log);
        }
    }
}
