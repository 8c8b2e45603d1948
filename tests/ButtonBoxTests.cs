/*
 * Drives the game from an outside button-box program whose path is in the BUTTON_BOX variable.
 * Hold runs it to set the held buttons and waits for it to exit. Until steps engine frames in real
 * time until a condition holds. Each test lets go in a finally block, so a failed assertion leaves
 * nothing held.
 */
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Through the stand-in button box, which the README's test command starts.</summary>
public class ButtonBoxTests : World
{
    static void Hold(string buttons)
    {
        var box = Environment.GetEnvironmentVariable("BUTTON_BOX");
        Assert.True(box != null, "the button box is not running: see README.md");
        Process.Start(new ProcessStartInfo(box, "hold " + buttons) { UseShellExecute = false }).WaitForExit();
    }

    /// <summary>Runs frames in real time until the condition holds, for five seconds at most.</summary>
    static bool Until(Func<bool> condition)
    {
        var watch = Stopwatch.StartNew();
        while (!condition() && watch.Elapsed.TotalSeconds < 5)
        {
            Engine.Frame();
            Thread.Sleep(20);
        }
        return condition();
    }

    [Fact]
    public void LegKicksWhenItsBoxButtonIsPressed()
    {
        Box("Floor", Vector3.zero, new Vector3(100, 1, 100));
        var body = Creature(new Vector3(0, 1, 0), 1).GetComponent<Rigidbody>();
        Engine.Frame();
        Hold("0");
        try
        {
            Assert.True(Until(() => body.velocity.z > 0));
        }
        finally
        {
            Hold("");
        }
    }

    [Fact]
    public void BoxButtonIsDownOncePerPressAndPressedWhileHeld()
    {
        Hold("3");
        try
        {
            Assert.True(Until(() => OctoController.ButtonPressed(3)));
            Assert.True(OctoController.ButtonDown(3));
            // A second read must be false: down reports once per press, while pressed stays true
            // as long as the button is held.
            Assert.False(OctoController.ButtonDown(3));
            Thread.Sleep(100);
            Assert.True(OctoController.ButtonPressed(3));
        }
        finally
        {
            Hold("");
        }
        // After letting go, pressed must clear within Until's five seconds, and down must not fire
        // again.
        Assert.True(Until(() => !OctoController.ButtonPressed(3)));
        Assert.False(OctoController.ButtonDown(3));
    }
}
