// The rules that play rests on.
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Play;

public class RuleTests
{
    /// <summary>
    /// Victims on 1,2 and 2,1 box in 1,1. boardUp runs after a frame so the board holds the placed
    /// cells. From 8,2, direction 3 gives 7,2 and direction 1 gives 8,1, while 1,1 returns itself.
    /// In the door form, 5,2 steps to 5,3, or to 6,2 when 5,3 is the previous cell.
    /// </summary>
    [Fact]
    public void FindDest_TurnsWhenBlocked_AvoidsThePreviousCell_AndStaysWhenBoxedIn()
    {
        Scene(g => { Place(Victim(0), 1, 2); Place(Victim(1), 2, 1); });
        Frames(1);
        gm.boardUp();
        int[] boa = { 0, 1 }, victim = { 0, 1, -1 }, door = { 8, 7 };
        Assert.Equal(new[] { 7, 2 }, Pathfinder.findDest(new[] { 8, 2 }, 3, boa));
        Assert.Equal(new[] { 8, 1 }, Pathfinder.findDest(new[] { 8, 2 }, 1, boa));
        Assert.Equal(new[] { 1, 1 }, Pathfinder.findDest(new[] { 1, 1 }, 0, boa));
        Assert.Equal(new[] { 5, 3 }, Pathfinder.findDest(new[] { 5, 2 }, door, new[] { 0, 0 }, victim));
        Assert.Equal(new[] { 6, 2 }, Pathfinder.findDest(new[] { 5, 2 }, door, new[] { 5, 3 }, victim));
        Assert.Equal(new[] { 1, 1 }, Pathfinder.findDest(new[] { 1, 1 }, door, new[] { 0, 0 }, boa));
    }

    /// <summary>
    /// Segment counts step up at cash 3, 6 and 11 and reach 11 segments at cash 110.
    /// </summary>
    [Fact]
    public void NumSegment_StepsAtItsCashThresholds()
    {
        Scene();
        PlayerController player = gm.Boa[0].GetComponent<PlayerController>();
        foreach ((float cash, int segments) in new[] { (2.9f, 3), (3f, 4), (5.9f, 4), (6f, 5), (10.9f, 5), (11f, 7), (110f, 11) })
        {
            player.cash = cash;
            Assert.Equal(segments, player.numSegment());
        }
    }

    /// <summary>
    /// 2000 draws hit every border cell but the corners. With the border at 0 and width + 1, there
    /// are 2(width + 2) + 2 × height cells, and 2 × (width + height) once the four corners are
    /// taken out.
    /// </summary>
    [Fact]
    public void NewGoalOnLeaving_IsABorderCell_AnyButTheCorners()
    {
        Scene();
        VictimController victim = Victim(0).GetComponent<VictimController>();
        HashSet<(int, int)> goals = new HashSet<(int, int)>();
        for (int i = 0; i < 2000; i++)
        {
            victim.newGoal(false);
            Assert.InRange(victim.goal[0], 0, GM.width + 1);
            Assert.InRange(victim.goal[1], 0, GM.height + 1);
            Assert.True(Pathfinder.onBorder(victim.goal));
            goals.Add((victim.goal[0], victim.goal[1]));
        }
        Assert.Equal(2 * (GM.width + GM.height), goals.Count);
    }

    /// <summary>
    /// The fresh board has three areas. Values 4, 3 and 5 on 7,8, 9,8 and 8,7 leave one, and value
    /// 2 on 8,7 leaves none.
    /// </summary>
    [Fact]
    public void CountSqueezeArea_CountsTheAreasTheBoaDoesNotCover()
    {
        Scene();
        Assert.Equal(3, gm.countSqueezeArea());
        gm.boardMove(new[] { 7, 8 }, new[] { 7, 8 }, 4);
        gm.boardMove(new[] { 9, 8 }, new[] { 9, 8 }, 3);
        gm.boardMove(new[] { 8, 7 }, new[] { 8, 7 }, 5);
        Assert.Equal(1, gm.countSqueezeArea());
        gm.boardMove(new[] { 8, 7 }, new[] { 8, 7 }, 2);
        Assert.Equal(0, gm.countSqueezeArea());
    }

    /// <summary>
    /// A p pressed 11 frames into the countdown still leaves "3" on the menu. After the starving
    /// end, p neither changes GAME OVER nor stops the music.
    /// </summary>
    [Fact]
    public void P_DoesNothingDuringTheCountdownOrAfterTheEnd()
    {
        Scene(g => { PlayerController player = g.Boa[0].GetComponent<PlayerController>(); player.maxHunger = 0; player.cash = 0.05f; });
        Frames(10);
        Press("p");
        Assert.Equal("3", Menu());
        Countdown();
        Assert.False(GM.paused);
        Key("w");
        Seconds(3f);
        Press("p");
        Assert.Equal("GAME OVER", Menu());
        Assert.True(Music().isPlaying);
    }
}
