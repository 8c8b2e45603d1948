/*
 * Runs Program.Main on scripted console input (click Play, blank line, key a, blank line) and
 * parses the four printed body lines, whose last coordinate starts at 0.00 and ends positive.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ExampleTests : World
{
    [Fact]
    public void PlayLoadsTheGameAndAKickMovesTheBodyForward()
    {
        Console.SetIn(new StringReader("click Play\n\na\n\n"));
        var bodies = Printed(Program.Main).Split('\n').Select(line => Regex.Match(line, @"^[\d.]+s body \(.*, (.*)\)")).Where(m => m.Success).ToList();
        Assert.Equal(4, bodies.Count);
        Assert.Equal("0.00", bodies[0].Groups[1].Value);
        Assert.True(float.Parse(bodies[3].Groups[1].Value) > 0);
    }
}
