/*
 * Checks physics-driven play on a long floor built before each test: a conveyor belt trigger,
 * knives tagged Death cutting legs, the shield, boost and autopilot power-ups, and the cook
 * chasing and catching the player. Objects are moved by setting positions directly, and the engine
 * is stepped a counted number of frames before each check.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PhysicsTests : World
{
    public PhysicsTests()
    {
        Box("Floor", Vector3.zero, new Vector3(100, 1, 1000));
    }

    [Fact]
    public void BeltMovesABodyAlongItsNormalizedNormalAndNothingWithoutARigidbody()
    {
        var belt = With<ConveyorBelt>("Belt", new Vector3(0, 1, 0));
        // The normal has length 2; the expected z of 1.5 relies on the belt normalizing it.
        belt.normal = new Vector3(0, 0, 2);
        belt.velocity = 3;
        belt.gameObject.AddComponent<Collider>().size = new Vector3(6, 2, 6);
        belt.GetComponent<Collider>().isTrigger = true;
        // The crate has a collider but no Rigidbody, so it must not move.
        var crate = Box("Crate", new Vector3(1, 1, 0), Vector3.one);
        var body = With<Rigidbody>("Body", new Vector3(0, 1, 0));
        body.gameObject.AddComponent<Collider>();
        Frames(11);
        // Compared as strings, so only differences visible at Vector3.ToString's rounding fail the
        // test.
        Assert.Equal(new Vector3(0, 1, 1.5f).ToString(), body.transform.position.ToString());
        Assert.Equal(new Vector3(1, 1, 0), crate.transform.position);
    }

    [Fact]
    public void KnivesTakeLegsWithTwoSecondsOfInvulnerabilityBetween()
    {
        Creature(new Vector3(0, 1, 0), 2);
        var knife = Box("Knife", new Vector3(0, 50, 0), Vector3.one * 0.2f, tag: "Death");
        Engine.Frame();
        // The knife on the first upper segment cuts it, leaves the next segment, and spawns blood.
        knife.transform.position = Segments[0].transform.position;
        Engine.Frame();
        Assert.False(Segments[0]);
        Assert.True(Segments[1]);
        Assert.NotNull(GameObject.FindWithTag("Blood"));
        // Inside two seconds of invulnerability, the knife resting on segment 3 takes nothing for
        // 39 frames.
        knife.transform.position = Segments[3].transform.position;
        Frames(39);
        Assert.True(Segments[3]);
        knife.transform.position = new Vector3(0, 50, 0);
        Frames(2);
        // Taken away and brought back after the window, the knife cuts both segments of the second
        // leg.
        knife.transform.position = Segments[3].transform.position;
        Engine.Frame();
        Assert.False(Segments[2]);
        Assert.False(Segments[3]);
    }

    [Fact]
    public void HeldShieldKeepsTheCreatureSafeUntilItTakesAHit()
    {
        var jump = Creature(new Vector3(0, 1, 0), 1);
        var pickups = jump.GetComponent<PickupManager>();
        var knife = Box("Knife", new Vector3(0, 50, 0), Vector3.one * 0.2f, tag: "Death");
        Engine.Frame();
        // A Shield pickup at the body is collected next frame, and space, the first power-up key,
        // raises it.
        Box("Pickup", jump.transform.position, Vector3.one, true, "Shield");
        Engine.Frame();
        Engine.Frame("space");
        Frames(60);
        knife.transform.position = Segments[0].transform.position;
        Engine.Frame();
        // The shield takes the hit: the leg stays and the shield icon hides.
        Assert.True(Segments[0]);
        Assert.False(pickups.ShieldIcon.gameObject.active);
        knife.transform.position = new Vector3(0, 50, 0);
        Frames(40);
        knife.transform.position = Segments[0].transform.position;
        Engine.Frame();
        Assert.False(Segments[0]);
    }

    [Fact]
    public void PowerUpsAreCollectedOneAtATimeAndTriggeredByEitherKey()
    {
        var jump = Creature(new Vector3(0, 1, 0));
        var body = jump.GetComponent<Rigidbody>();
        body.mass = 100;
        var pickups = jump.GetComponent<PickupManager>();
        Engine.Frame();
        var boost = Box("Pickup", jump.transform.position, Vector3.one, true, "Boost");
        Engine.Frame();
        Assert.False(boost);
        Assert.True(pickups.BoostIcon.gameObject.active);
        var shield = Box("Pickup", jump.transform.position, Vector3.one, true, "Shield");
        Engine.Frame();
        // The shield pickup is consumed but not kept while the boost is held, so its icon stays
        // off.
        Assert.False(shield);
        Assert.False(pickups.ShieldIcon.gameObject.active);
        // return triggers the boost: forward velocity 10 and rotation frozen through 39 more
        // frames, released on the 40th.
        Engine.Frame("return");
        Assert.Equal(10, body.velocity.z);
        Frames(39);
        Assert.Equal(RigidbodyConstraints.FreezeRotation, body.constraints);
        Engine.Frame();
        Assert.Equal(RigidbodyConstraints.None, body.constraints);
        Box("Pickup", jump.transform.position, Vector3.one, true, "AutoPilot");
        Engine.Frame();
        Assert.True(pickups.AutoPilotIcon.gameObject.active);
        // Autopilot, started by space on the first of these frames, still freezes rotation after
        // 99 frames and releases it within two more.
        Frames(99, "space");
        Assert.Equal(RigidbodyConstraints.FreezeRotation, body.constraints);
        Frames(2);
        Assert.Equal(RigidbodyConstraints.None, body.constraints);
        Engine.Frame();
        Assert.False(pickups.AutoPilotIcon.gameObject.active);
    }

    [Theory]
    [InlineData(0f, "Best : 7")]
    [InlineData(99f, "Best : 99")]
    public void CookChasesAndCatchesThePlayer(float best, string shown)
    {
        // A stored best of 0 gives way to this run's 7; a stored 99 stays shown.
        PlayerPrefs.SetFloat("Player Score", best);
        var jump = Creature(new Vector3(0, 1, 60));
        var cook = With<Sheff>("Cook");
        cook.gameObject.AddComponent<AudioSource>();
        cook.gameObject.AddComponent<Collider>().size = new Vector3(4, 4, 14);
        cook.GetComponent<Collider>().isTrigger = true;
        cook.speed = 5;
        cook.Player = jump.transform;
        cook.Knife = Make("Knife").transform;
        cook.Knife.gameObject.SetActive(false);
        cook.Knife2 = Make("Knife2").transform;
        cook.SushiText = jump.SushiText;
        cook.DistanceText = jump.DistanceText;
        cook.BestDistanceText = jump.BestDistanceText;
        cook.BloodPlane = Prefab("Blood").transform;
        cook.BloodPlane.gameObject.AddComponent<Recorded>();
        cook.Swaearsounds = new[] { new AudioClip { name = "swear" } };
        cook.DeathMusic = jump.DeathMusic;
        Frames(145);
        Assert.Equal(0, cook.transform.position.z);
        Frames(10);
        // step is one frame's expected advance, (speed + 5% of the distance) × 0.05; at 55 away
        // that is (5 + 2.75) × 0.05 = 0.3875.
        float z = cook.transform.position.z, step = (5 + Vector3.Distance(jump.transform.position, cook.transform.position) * 0.05f) * 0.05f;
        Assert.InRange(z, 0.1f, 10);
        Engine.Frame();
        Assert.Equal(z + step, cook.transform.position.z, 4);
        // At z 66 the cook's 14-long trigger spans z 59 to 73 around the player at 60, so it
        // catches the player.
        cook.transform.position = new Vector3(0, 1, 66);
        Engine.Frame();
        Assert.True(cook.Knife.gameObject.active);
        Assert.False(cook.Knife2.gameObject.active);
        Frames(11);
        var music = jump.transform.parent.GetComponent<AudioSource>();
        Assert.Equal(jump.DeathMusic, music.clip);
        Assert.True(music.isPlaying);
        Assert.Equal(5, Recorded.all.Count);
        Frames(10);
        Assert.True(jump.SushiText.gameObject.active);
        Assert.Equal("Distance : 7", jump.DistanceText.GetComponent<Text>().text);
        Assert.Equal(shown, jump.BestDistanceText.GetComponent<Text>().text);
    }
}
