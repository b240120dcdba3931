// One test for each thing the game does, played through the scene that Program.cs builds.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class JobTests
{
    /// <summary>
    /// The menu holds each count for 50 frames and "GO!" for 51 more, 201 frames in all, before it
    /// hides. The volume check shows that a change to SoundController.music reaches the music
    /// source within one frame, not only when it starts.
    /// </summary>
    [Fact]
    public void Countdown_ShowsThreeTwoOneGo_ThenStartsTheClockAndMusic()
    {
        Scene();
        Assert.Equal("3", Menu());
        Frames(50);
        Assert.Equal("2", Menu());
        Frames(50);
        Assert.Equal("1", Menu());
        Frames(50);
        Assert.Equal("GO!", Menu());
        Frames(51);
        Assert.Null(Menu());
        Assert.Equal("00:00", Ui().timeUI.GetComponent<Text>().text);
        Assert.True(Music().isPlaying);
        Assert.Equal("bgm", Music().clip.name);
        SoundController.music = 0.5f;
        Frames(1);
        Assert.Equal(0.5f, Music().volume);
    }

    /// <summary>
    /// Boa() lists cells head first. The s turns the head from 8,2 down to 8,1, and the a pressed
    /// one frame later does not move it again. After 12 more frames a does move it, and each later
    /// key is 14 frames after the last.
    /// </summary>
    [Fact]
    public void Keys_MoveTheHeadOneCell_TheBodyFollows_OncePerQuarterSecond()
    {
        Scene();
        Countdown();
        Press("s");
        Press("a");
        Assert.Equal("8,1 8,2 9,2", Boa());
        Frames(12);
        Key("a");
        Assert.Equal("7,1 8,1 8,2", Boa());
        Key("w");
        Assert.Equal("7,2 7,1 8,1", Boa());
        Key("d");
        Assert.Equal("8,2 7,2 7,1", Boa());
    }

    /// <summary>
    /// The 20-pixel rightward swipe leaves the boa where it was. The 30-by-50 swipe goes by its
    /// longer y axis and sends the head up to 8,3. The 100-pixel leftward one, spread over 15 move
    /// frames, moves it to 7,3.
    /// </summary>
    [Fact]
    public void Swipe_SteersByItsLongerAxis_AShortOneDoesNothing()
    {
        Scene();
        Countdown();
        Swipe(100, 100, 120, 100);
        Assert.Equal("8,2 9,2 10,2", Boa());
        Swipe(100, 100, 130, 150);
        Assert.Equal("8,3 8,2 9,2", Boa());
        Swipe(300, 100, 200, 100, 15);
        Assert.Equal("7,3 8,3 8,2", Boa());
    }

    // A swipe that begins right away and moves over the given number of frames.
    static void Swipe(float x0, float y0, float x1, float y1, int moves = 1)
    {
        // The Began touch gets a frame of its own, so the controller sees where the swipe starts
        // before any movement.
        Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(x0, y0) } };
        Frames(1);
        for (int i = 1; i <= moves; i++)
        {
            // The fraction runs from 1/moves up to 1, so the last Moved touch lands on the end
            // point. With moves 15 the first step is at x 300 - 100/15, about 293.3.
            Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = Vector2.Lerp(new Vector2(x0, y0), new Vector2(x1, y1), i / (float)moves) } };
            Frames(1);
        }
        // Ended repeats the end point, so the swipe's full length is measured even when moves is
        // 1.
        Input.touches = new[] { new Touch { phase = TouchPhase.Ended, position = new Vector2(x1, y1) } };
        Frames(1);
    }

    /// <summary>
    /// With no input the head stays on 8,2 for 1.6 s, reaches 7,2 by 1.8 s and 6,2 by 3.8 s. It
    /// keeps its last direction and turns at a fixed pace. The second scene steps five seconds
    /// inside arrange, before LoadScene. After a w it keeps going up.
    /// </summary>
    [Fact]
    public void WithoutKeys_TheBoaMovesOnInItsLastDirectionEachTurn()
    {
        Scene();
        Countdown();
        Seconds(1.6f);
        Assert.Equal("8,2 9,2 10,2", Boa());
        Seconds(0.2f);
        Assert.Equal("7,2 8,2 9,2", Boa());
        Seconds(2f);
        Assert.Equal("6,2 7,2 8,2", Boa());
        Scene(g => Seconds(5f));
        Countdown();
        Key("w");
        Assert.Equal("8,3 8,2 9,2", Boa());
        Seconds(3.6f);
        Assert.Equal("8,4 8,3 8,2", Boa());
    }

    /// <summary>
    /// Victim 0 drops a tier-0 note on 7,2, right where the a key moves the head. Eating raises
    /// cash to 3, plays boaGulp, refills hunger to maxHunger and takes the note off gm.Cash. The
    /// head's State is 1 until its clip ends 0.3 s later. Then the head and the next segment show
    /// Cash Level 1 and the tongue child shows State 1.
    /// </summary>
    [Fact]
    public void EatingCash_AddsItsValue_Gulps_RefillsHunger_AndTheClipEndShowsTheTier()
    {
        Scene();
        Countdown();
        PlayerController player = GM.playerCon();
        Victim(0).GetComponent<VictimController>().cashDrop(new[] { 7, 2 }, 0, false);
        Key("a");
        Assert.Equal(3f, player.cash);
        Assert.Equal(player.boaGulp, player.sound.played.Last());
        Assert.Equal(player.maxHunger, player.hunger);
        Assert.Empty(gm.Cash);
        Assert.Equal(1, Anim(gm.Boa[0]).GetInteger("State"));
        Seconds(0.3f);
        Assert.Equal(0, Anim(gm.Boa[0]).GetInteger("State"));
        Assert.Equal(1, Anim(gm.Boa[0]).GetInteger("Cash Level"));
        Assert.Equal(1, Anim(gm.Boa[1]).GetInteger("Cash Level"));
        Assert.Equal(1, Anim(gm.Boa[0].transform.GetChild(0).gameObject).GetInteger("State"));
    }

    /// <summary>
    /// Cash 3, set before load, gives four cells after the move, and the new cell goes in ahead of
    /// the tail, which stays on 10,2. Dropping cash to 1 takes the boa back to three cells and puts
    /// the head in State 2.
    /// </summary>
    [Fact]
    public void CashGrowsTheBoaBeforeItsTail_AndALossShrinksItInPain()
    {
        Scene(g => g.Boa[0].GetComponent<PlayerController>().cash = 3f);
        Countdown();
        Key("w");
        Assert.Equal("8,3 8,2 9,2 10,2", Boa());
        Assert.Equal('O', gm.Boa[2].GetComponent<SpriteRenderer>().glyph);
        GM.playerCon().cash = 1f;
        Frames(1);
        Key("w");
        Assert.Equal("8,4 8,3 8,2", Boa());
        Assert.Equal(2, Anim(gm.Boa[0]).GetInteger("State"));
    }

    /// <summary>
    /// With maxHunger 1 the first move is free and the second takes 0.05 off the cash. The check
    /// allows four decimals of float error.
    /// </summary>
    [Fact]
    public void AfterMaxHungerMovesWithoutFood_EachMoveCostsCash()
    {
        Scene(g => g.Boa[0].GetComponent<PlayerController>().maxHunger = 1);
        Countdown();
        Key("w");
        Assert.Equal(1f, GM.playerCon().cash);
        Key("w");
        Assert.Equal(0.95f, GM.playerCon().cash, 4);
    }

    /// <summary>
    /// Head 8,2 is boxed in by victims on 7,2 and 8,3, the enemy on 8,1 and its own body on 9,2.
    /// The game ends, no cell moves, and the head is in State 2.
    /// </summary>
    [Fact]
    public void AHeadWithNoFreeCell_CrashesInPain()
    {
        Scene(g => { Place(Victim(0), 7, 2); Place(Victim(1), 8, 3); Place(Enemy(), 8, 1); });
        Countdown();
        Key("a");
        Assert.True(GM.gOver);
        Assert.Equal("8,2 9,2 10,2", Boa());
        Seconds(1f);
        Assert.Equal(2, Anim(gm.Boa[0]).GetInteger("State"));
    }

    /// <summary>
    /// Victim 1 has moveChance 1000 and drops a note on 8,7. Victim 0, with both chances at 1,
    /// steps from 7,7 onto 8,7 within 2 s and leaves one note behind on 7,7 while its cash reads 3.
    /// With dropChance 1000 it then reaches 4.5, plays cashInSnd and has a border cell as its goal.
    /// </summary>
    [Fact]
    public void Victims_WalkToTheDoor_DropAndTakeCash_AndCashIn()
    {
        Scene(g => Place(Victim(0), 7, 7));
        VictimController victim = Victim(0).GetComponent<VictimController>();
        victim.moveChance = 1;
        victim.dropChance = 1;
        Victim(1).GetComponent<VictimController>().moveChance = 1000;
        Countdown();
        Victim(1).GetComponent<VictimController>().cashDrop(new[] { 8, 7 }, 0, false);
        Seconds(2f);
        Assert.Equal("8,7", At(Victim(0)));
        Assert.Equal("7,7", At(Assert.Single(gm.Cash)));
        Assert.Equal(3f, victim.cash);
        victim.dropChance = 1000;
        Seconds(2f);
        Assert.Equal(4.5f, victim.cash);
        Assert.Equal(victim.cashInSnd, victim.GetComponent<AudioSource>().played.Last());
        Assert.True(Pathfinder.onBorder(victim.goal));
    }

    /// <summary>
    /// After s the head is on 8,1. The victim on 9,1, with the enemy on 10,1 behind it, gasps and
    /// sets Squeeze. It throws a tier-1 note onto 7,1, the free cell beside the head, and turns to
    /// a border goal.
    /// </summary>
    [Fact]
    public void ASqueezedVictim_GaspsAndThrowsCashToTheFreeCellNearestTheHead()
    {
        Scene(g => { Place(Victim(0), 9, 1); Place(Enemy(), 10, 1); });
        Countdown();
        Key("s");
        VictimController victim = Victim(0).GetComponent<VictimController>();
        Assert.True(Anim(victim.gameObject).GetBool("Squeeze"));
        Assert.Contains(victim.gaspSnd, victim.GetComponent<AudioSource>().played);
        Cash cash = Assert.Single(gm.Cash).GetComponent<Cash>();
        Assert.Equal("7,1", At(cash.gameObject));
        Assert.Equal(1, cash.tier);
        Assert.True(Pathfinder.onBorder(victim.goal));
    }

    /// <summary>
    /// While paused, 3 s pass without moving the clock or the boa. The unpausing frame adds exactly
    /// one step to cTime.
    /// </summary>
    [Fact]
    public void P_PausesTheMusicAndClock_AndResumesWhereItWas()
    {
        Scene();
        Countdown();
        float clock = GM.cTime;
        Press("p");
        Assert.Equal("PAUSE", Menu());
        Assert.False(Music().isPlaying);
        Seconds(3f);
        Assert.Equal(clock, GM.cTime);
        Assert.Equal("8,2 9,2 10,2", Boa());
        Press("p");
        Assert.Null(Menu());
        Assert.True(Music().isPlaying);
        Assert.Equal(clock + Engine.step, GM.cTime, 3);
    }

    /// <summary>
    /// turnTime 1000 keeps the boa still through the 61 s. The clock reads minutes and seconds as
    /// 01:01 and the cash shows two decimals.
    /// </summary>
    [Fact]
    public void Hud_ShowsTheGameTimeAndCash()
    {
        Scene(g => g.turnTime = 1000f);
        Countdown();
        Seconds(61f);
        GM.playerCon().cash = 1234.5f;
        Frames(1);
        Assert.Equal("01:01", Ui().timeUI.GetComponent<Text>().text);
        Assert.Equal("1234.50", Ui().cashUI.GetComponent<Text>().text);
    }

    /// <summary>
    /// Cash 6 makes the boa five cells long. The five moves end with it on 7,8, 8,7 and 9,8, the
    /// three cells that bring countSqueezeArea to zero in RuleTests. The game ends 0.3 s later, and
    /// the win message appears about 3 s after that.
    /// </summary>
    [Fact]
    public void WrappingEverySqueezeArea_BreaksTheBank()
    {
        Scene(g =>
        {
            Place(g.Boa[0], 6, 8);
            Place(g.Boa[1], 5, 8);
            Place(g.Boa[2], 4, 8);
            g.Boa[0].GetComponent<PlayerController>().cash = 6f;
        });
        Countdown();
        foreach (string key in new[] { "d", "s", "d", "d", "w" })
        {
            Key(key);
        }
        Assert.Equal("9,8 9,7 8,7 7,7 7,8", Boa());
        Seconds(0.3f);
        Assert.True(GM.gOver);
        Assert.Null(Menu());
        Seconds(3f);
        Assert.StartsWith("Cash Boa broke the Bank!\nYou got $6.00 in 00:0", Menu());
        // The message is written once: a cleared text stays cleared.
        Ui().menuText.GetComponent<Text>().text = "";
        // A tenth of a second after the text is cleared, nothing has written it again.
        Seconds(0.1f);
        Assert.Equal("", Menu());
    }

    /// <summary>
    /// maxHunger 0 and cash 0.05 mean the first move uses up the last cash and ends the game. A w
    /// pressed 2.5 s later moves nothing, and GAME OVER shows by about 3 s.
    /// </summary>
    [Fact]
    public void Starving_StopsPlay_AndShowsGameOverThreeSecondsLater()
    {
        Scene(g => { PlayerController player = g.Boa[0].GetComponent<PlayerController>(); player.maxHunger = 0; player.cash = 0.05f; });
        Countdown();
        Key("w");
        Assert.True(GM.gOver);
        Seconds(2.5f);
        Assert.Null(Menu());
        Press("w");
        Seconds(0.3f);
        Assert.Equal("8,3 8,2 9,2", Boa());
        Assert.Equal("GAME OVER", Menu());
    }

    /// <summary>
    /// 960x320 is wider than 3:2, so the width is cut to 320 × 1.5 / 960 = 0.5 with x 0.25. 480x640
    /// is taller, so the height is cut to (480 / 1.5) / 640 = 0.5 with y 0.25.
    /// </summary>
    [Fact]
    public void TheCamera_KeepsA3To2View_PillarboxedOrLetterboxed()
    {
        Rect wide = CameraRect(960, 320), tall = CameraRect(480, 640);
        // Screen's size is static, so it goes back to 3:2 before the asserts can fail and leave it
        // changed for other tests.
        Screen.width = 480;
        Screen.height = 320;
        Assert.Equal((0.25f, 0f, 0.5f, 1f), (wide.x, wide.y, wide.width, wide.height));
        Assert.Equal((0f, 0.25f, 1f, 0.5f), (tall.x, tall.y, tall.width, tall.height));
    }

    static Rect CameraRect(int width, int height)
    {
        // The size is set before Scene, so the scene loads with it, and one frame lets the camera
        // set its rect.
        Screen.width = width;
        Screen.height = height;
        Scene();
        Frames(1);
        return Program.scene.Select(go => go.GetComponent<Camera>()).First(c => c != null).rect;
    }

    /// <summary>
    /// With heathLedger 1, a move that grows the boa flicks the tongue into State 1. With
    /// heathLedger 1000, a move that shrinks it puts the head and tongue in State 2 together, and
    /// both go back to 0 when the 0.3 s clip ends.
    /// </summary>
    [Fact]
    public void TheTongueFlicksOnMoves_AndPainLastsUntilItsClipEnds()
    {
        Scene(g => { PlayerController player = g.Boa[0].GetComponent<PlayerController>(); player.cash = 3f; player.heathLedger = 1; });
        Countdown();
        Animator head = Anim(gm.Boa[0]), tongue = Anim(gm.Boa[0].transform.GetChild(0).gameObject);
        Key("w");
        Assert.Equal(1, tongue.GetInteger("State"));
        GM.playerCon().heathLedger = 1000;
        GM.playerCon().cash = 1f;
        Frames(1);
        Key("w");
        Assert.Equal((2, 2), (head.GetInteger("State"), tongue.GetInteger("State")));
        Seconds(0.3f);
        Assert.Equal((0, 0), (head.GetInteger("State"), tongue.GetInteger("State")));
    }

    /// <summary>
    /// The a key is blocked by the enemy on 7,2, so the head goes up to 8,3 instead, and the board
    /// still reads 6 on that cell.
    /// </summary>
    [Fact]
    public void AnEnemyHoldsItsCell_AndBlocksTheHead()
    {
        Scene(g => Place(Enemy(), 7, 2));
        Countdown();
        Key("a");
        Assert.Equal("8,3 8,2 9,2", Boa());
        Assert.Equal(6, gm.getBoard(new[] { 7, 2 }));
    }
}
