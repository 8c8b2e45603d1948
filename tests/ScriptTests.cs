/*
 * Checks the smaller scene scripts one by one: the chopping knife's swing, delayed ambient audio,
 * the dispatcher queue, random decorations, the follow camera, the arrow-key mover, editor gizmo
 * outlines, scene buttons and the alternative leg driver. Each test builds its objects with
 * World's helpers, steps the engine, and compares the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ScriptTests : World
{
    [Fact]
    public void KnifeSwingsAboutItsStartAndTurnsWithTheHeight()
    {
        var knife = Make("Knife", new Vector3(3, 5, 7)).AddComponent<ChoppingKnife>();
        knife.VerticalDelta = 2;
        var heights = new List<float>();
        for (int i = 0; i < 40; i++)
        {
            Engine.Frame();
            var p = knife.transform.position;
            // progress maps height onto -1 to 1 around the start height 5 with VerticalDelta 2,
            // and the expected yaw is 15 × -progress - 7.5: -22.5 degrees at the top (progress 1),
            // 7.5 at the bottom.
            float progress = (p.y - 5) / 2;
            Assert.InRange(progress, -1.0001f, 1.0001f);
            Assert.Equal(3, p.x, 3);
            Assert.Equal(7, p.z, 3);
            var turned = Quaternion.Euler(0, 15 * -progress - 7.5f, 0) * Vector3.forward;
            Assert.True(Vector3.Distance(turned, knife.transform.forward) < 1e-3);
            heights.Add(p.y);
        }
        // Over 40 frames the knife must cover more than 3 of its 4-unit range.
        Assert.True(heights.Max() - heights.Min() > 3);
    }

    [Fact]
    public void AmbientSoundPlaysFromAPointInItsFirstMinute()
    {
        var ambient = Make("Ambient");
        var source = ambient.AddComponent<AudioSource>();
        ambient.AddComponent<DelayAudio>();
        Engine.Frame();
        Assert.True(source.isPlaying);
        // The sound starts from a point within its first 60 seconds.
        Assert.InRange(source.time, 0, 60);
    }

    [Fact]
    public void DispatcherRunsQueuedActionsInOrderOnceOnTheCallingThread()
    {
        IDispatcher dispatcher = new Dispatcher();
        var ran = new List<Tuple<int, int>>();
        var other = new Thread(() =>
        {
            for (int i = 0; i < 3; i++)
            {
                int n = i;
                dispatcher.Invoke(() => ran.Add(Tuple.Create(n, Thread.CurrentThread.ManagedThreadId)));
            }
        });
        other.Start();
        other.Join();
        // Join means all three Invoke calls have returned on the other thread, yet nothing has
        // run.
        Assert.Empty(ran);
        dispatcher.RunPending();
        // The second call finds nothing left, so each action ran once.
        dispatcher.RunPending();
        Assert.Equal(new[] { 0, 1, 2 }, ran.Select(r => r.Item1));
        // Every action ran on the thread calling RunPending, not the one that queued it.
        Assert.All(ran, r => Assert.Equal(Thread.CurrentThread.ManagedThreadId, r.Item2));

        // An action that queues another on this thread: that one waits for the next call.
        dispatcher.Invoke(() => dispatcher.Invoke(() => ran.Add(Tuple.Create(3, 0))));
        dispatcher.RunPending();
        Assert.Equal(3, ran.Count);
        dispatcher.RunPending();
        dispatcher.RunPending();
        Assert.Equal(new[] { 0, 1, 2, 3 }, ran.Select(r => r.Item1));
    }

    [Fact]
    public void DecorationsAppearMoveAndTurnWithinTheirLimits()
    {
        var kept = Make("Kept").AddComponent<RandomlyAppear>();
        var gone = Make("Gone").AddComponent<RandomlyAppear>();
        // Chance 0 must remove this object; the one left at its default chance stays.
        gone.Chance = 0;
        var moved = new List<RandomlyMove>();
        var turned = new List<RandomlyRotate>();
        var squared = new List<RandomlyRotate90>();
        for (int i = 0; i < 20; i++)
        {
            moved.Add(Make("Moved", new Vector3(1, 2, 3)).AddComponent<RandomlyMove>());
            // An area of (4, 6, 8) around (1, 2, 3) allows start ± half the area: x -1 to 3, y -1
            // to 5, z -1 to 7.
            moved[i].area = new Vector3(4, 6, 8);
            turned.Add(Make("Turned").AddComponent<RandomlyRotate>());
            turned[i].MinAngle = 30;
            turned[i].MaxAngle = 60;
            squared.Add(Make("Squared").AddComponent<RandomlyRotate90>());
        }
        Engine.Frame();
        Assert.True(kept.gameObject);
        Assert.False(gone.gameObject);
        Assert.All(moved, m =>
        {
            Assert.InRange(m.transform.position.x, -1, 3);
            Assert.InRange(m.transform.position.y, -1, 5);
            Assert.InRange(m.transform.position.z, -1, 7);
        });
        Assert.All(turned, r => Assert.InRange(r.transform.localEulerAngles.y, 29.99f, 60.01f));
        // Each yaw must be a whole multiple of 90 to two decimals.
        Assert.All(squared, r => Assert.Equal(Math.Round(r.transform.localEulerAngles.y / 90) * 90, r.transform.localEulerAngles.y, 2));
    }

    [Fact]
    public void CameraEndsBehindTheTargetAlongItsYawAndLooksAtIt()
    {
        var target = Make("Target", new Vector3(5, 1, 20));
        // Yaw 90 faces the target along +x, so behind it lies -x.
        target.transform.rotation = Quaternion.Euler(0, 90, 0);
        var follow = Make("Camera").AddComponent<SmoothFollow>();
        follow.target = target.transform;
        Engine.Frame();
        // After one frame the camera is part way up to its final height of 6, so it eases rather
        // than snapping.
        Assert.InRange(follow.transform.position.y, 0.01f, 5.99f);
        Frames(200);
        // After 200 frames it rests 10 behind the target at x -5 and 5 above it at y 6.
        var p = follow.transform.position;
        Assert.Equal(-5, p.x, 2);
        Assert.Equal(6, p.y, 2);
        Assert.Equal(20, p.z, 2);
        Assert.True(Vector3.Distance((target.transform.position - p).normalized, follow.transform.forward) < 1e-3);
    }

    [Fact]
    public void DebugMoverMovesByTheArrowKeys()
    {
        var mover = Make("Mover").AddComponent<TestPlayerMove>();
        Engine.Frame("right");
        Engine.Frame("right", "up");
        Engine.Frame("left");
        // Right, then right and up, then left: net one step right and one up, each a deltaTime
        // along x or z, giving (1, 0, 1) × deltaTime.
        Assert.Equal(new Vector3(1, 0, 1) * Time.deltaTime, mover.transform.position);
    }

    [Fact]
    public void EditorOutlinesRecordTheirShapesWithTheKnifeAtItsStartPoint()
    {
        var knife = Make("Knife", new Vector3(0, 5, 0)).AddComponent<ChoppingKnife>();
        knife.VerticalDelta = 2;
        var belt = Make("Belt", new Vector3(1, 0, 2)).AddComponent<ConveyorBelt>();
        var mover = Make("Mover", new Vector3(4, 0, 0)).AddComponent<RandomlyMove>();
        Frames(3);
        mover.transform.position = new Vector3(4, 0, 0);
        knife.gameObject.SendMessage("OnDrawGizmosSelected");
        belt.gameObject.SendMessage("OnDrawGizmosSelected");
        mover.area = new Vector3(2, 0, 2);
        mover.gameObject.SendMessage("OnDrawGizmosSelected");
        Vector3 low = new Vector3(0, 3, 0), high = new Vector3(0, 7, 0), half = Vector3.one * 0.5f, top = new Vector3(1, 2, 2);
        var cyan = Color.cyan;
        Assert.Equal(new[]
        {
            ("line", cyan, low, high), ("sphere", cyan, low, half), ("sphere", cyan, high, half),
            ("sphere", cyan, new Vector3(0, 5, 0), half),
            ("sphere", cyan, top, Vector3.one * 0.1f), ("line", cyan, top, new Vector3(1, 2, 4)),
            ("cube", cyan, new Vector3(4, 0, 0), new Vector3(2, 0, 2)),
        }, Gizmos.drawn);
    }

    [Fact]
    public void SceneButtonsLoadTheirScenes()
    {
        var loads = new List<int>();
        Engine.RegisterScene(0, () => loads.Add(0));
        Engine.RegisterScene(1, () => loads.Add(1));
        Make("Play").AddComponent<LoadLevelButton>().OnButtonClick(1);
        Engine.Frame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        var restart = Make("Restart").AddComponent<LoadLevelButton>();
        restart.Restart = true;
        // Restart reloads the active scene 1 instead of the index 0 it is given, so loads reads 1,
        // 1, 0 by the end.
        restart.OnButtonClick(0);
        Engine.Frame();
        Make("Menu").AddComponent<LoadScene>().LoadingScene();
        Engine.Frame();
        Assert.Equal(new[] { 1, 1, 0 }, loads);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void AlternativeLegSpawnsInkAndSwingsWhileItsKeyIsHeld()
    {
        var leg = Make("Leg", new Vector3(1, 2, 3));
        var hinge = leg.AddComponent<HingeJoint>();
        var driver = leg.AddComponent<LegJointAlternative>();
        driver.TheButton = "a";
        driver.particles = Prefab("Particles").transform;
        driver.InkPlane = Prefab("Ink").transform;
        Engine.Frame();
        Engine.Frame("a");
        Assert.Equal(35, hinge.spring.targetPosition);
        Assert.True(hinge.useSpring);
        Assert.Equal(new Vector3(1, 2, 3), GameObject.FindWithTag("Particles").transform.position);
        // Particles appear at the leg itself, and ink below it at y 0.55 over the same x and z.
        Assert.Equal(new Vector3(1, 0.55f, 3), GameObject.FindWithTag("Ink").transform.position);
        Engine.Frame();
        Assert.False(hinge.useSpring);
    }
}
