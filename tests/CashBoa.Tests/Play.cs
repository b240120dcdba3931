// Shared setup: a fresh scene from the start's own builder, with the static state a new process would have, and frame stepping.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// All helpers act on static engine and game state, which is why the assembly turns off parallel
/// tests.
/// </summary>
static class Play
{
    public static GM gm;

    // arrange edits the scene before it loads, as a change in Unity's editor would.
    public static void Scene(Action<GM> arrange = null)
    {
        Engine.Reset();
        // A fixed seed makes every random draw repeat from run to run; the positions the tests
        // assert depend on it.
        UnityEngine.Random.InitState(7);
        // These statics outlive a scene, so each is set back to its start value.
        GM.paused = GM.gOver = GM.win = false;
        GM.starting = true;
        GM.pTime = GM.pTimeStart = GM.cTime = 0f;
        SoundController.sndCon = null;
        SoundController.music = 1f;
        gm = Program.BuildScene();
        // This runs after building and before loading, so whatever runs on load sees the changes.
        arrange?.Invoke(gm);
        Program.LoadScene();
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step();
        }
    }

    /// <summary>
    /// Time is rounded to whole frames, so a time under half a step plays no frame.
    /// </summary>
    public static void Seconds(float seconds) => Frames((int)Math.Round(seconds / Engine.step));

    // 3, 2, 1, GO!, then the quarter second before the first move.
    public static void Countdown() => Frames(215);

    public static void Press(string key)
    {
        Input.keys.Add(key);
        Frames(1);
    }

    // A key press, then the quarter second until the next move may be made.
    public static void Key(string key)
    {
        // One frame for the press plus 13 makes 14 frames.
        Press(key);
        Frames(13);
    }

    public static void Place(GameObject go, int x, int y) => go.transform.localPosition = new Vector2(x, y);

    /// <summary>
    /// Rounded, so float positions compare as whole cells.
    /// </summary>
    public static string At(GameObject go) => Mathf.RoundToInt(go.transform.localPosition.x) + "," + Mathf.RoundToInt(go.transform.localPosition.y);

    public static string Boa() => string.Join(" ", gm.Boa.Select(At));

    public static GameObject Victim(int index) => gm.victimHold.transform.GetChild(index).gameObject;

    public static GameObject Enemy() => gm.enemyHold.transform.GetChild(0).gameObject;

    public static Animator Anim(GameObject go) => go.GetComponent<Animator>();

    public static UI Ui() => gm.UI.GetComponent<UI>();

    // The menu's text while it is shown, else null.
    public static string Menu() => Ui().menuUI.activeSelf ? Ui().menuText.GetComponent<Text>().text : null;

    public static AudioSource Music() => gm.SoundManager.GetComponent<AudioSource>();
}
