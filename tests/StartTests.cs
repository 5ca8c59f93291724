/*
 * Runs the program's entry point with console output captured, then checks the printed text for a
 * two-player leaderboard, player and bot health, no missiles left, and no recorded exceptions.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void SoloMatchPrintsLeaderboardAndHealthAfterThePlayerFired()
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try { typeof(MatchScene).Assembly.EntryPoint.Invoke(null, new object[0]); }
        finally { Console.SetOut(console); }
        string text = output.ToString();
        Assert.Contains("PLAYERS 2", text);
        Assert.Contains("<color=yellow>Player</color>", text);
        // The word boundary limits this to three-digit values from 100 to 199.
        Assert.Matches(@"Player health 1\d\d\b", text);
        Assert.Matches(@"Bot health (0|50|100|150)\b", text);
        Assert.Contains("player missiles left 0", text);
        Assert.Empty(Host.Exceptions);
    }
}
