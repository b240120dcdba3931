// The start: builds the Cash Boa scene in code, as Unity would have loaded it, and runs it in the terminal.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the scene list shared by Root, BuildScene and LoadScene. BuildScene must run before
/// LoadScene, because LoadScene activates only what this list holds.
/// </summary>
public static class Program
{
    // The scene's root objects, in the order they load.
    public static readonly List<GameObject> scene = new List<GameObject>();

    public static void Main()
    {
        // The order matters: LoadScene wakes the objects BuildScene made, and the first frame of
        // Run then calls Start on behaviours that are already awake.
        BuildScene();
        LoadScene();
        Engine.Run();
    }

    // Every object with its components and public field values; nothing is awake until LoadScene.
    public static GM BuildScene()
    {
        // Calling BuildScene again drops the previous roots from the list so they are not
        // activated twice. The engine's own component list is not touched here.
        scene.Clear();
        GameObject cam = Root("Main Camera");
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraController>();

        // Holds stand at (-0.5, -0.5): a child's localPosition is its board cell.
        GameObject buildingHold = Root("Buildings", -0.5f, -0.5f);
        // The bank's world position is (7.5, 7.5), and Render's cell rule, floor(7.5) + 1, puts
        // the 'B' in cell (8, 8).
        Obj("Bank", buildingHold, 8, 8, 'B');
        GameObject squeezeHold = Root("Squeeze Areas", -0.5f, -0.5f);
        Obj("Squeeze Area", squeezeHold, 7, 8, '+');
        Obj("Squeeze Area", squeezeHold, 9, 8, '+');
        // The three squeeze areas sit left of, right of and below the bank's cell (8, 8).
        Obj("Squeeze Area", squeezeHold, 8, 7, '+');
        GameObject enemyHold = Root("Enemies", -0.5f, -0.5f);
        GameObject enemy = Obj("Enemy", enemyHold, 4, 4, 'X', "Enemy");
        enemy.AddComponent<EnemyController>().dest = new int[2];
        GameObject cashHold = Root("Cash", -0.5f, -0.5f);
        GameObject borderHold = Root("Border", -0.5f, -0.5f);

        GameObject boaHold = Root("Boa", -0.5f, -0.5f);
        // The boa lies along row 2, with the head at 8 and the body and tail added further down at
        // 9 and 10.
        GameObject head = Obj("Head", boaHold, 8, 2, '@', "Player");
        PlayerController player = head.AddComponent<PlayerController>();
        player.maxHunger = 30;
        player.boaGulp = new AudioClip("gulp");
        // The engine reports a contact only when one collider of the pair has a Rigidbody2D, so
        // this lets the head's collider meet the cash, whose prefab has no Rigidbody2D.
        head.AddComponent<Rigidbody2D>();
        head.AddComponent<BoxCollider2D>();
        head.AddComponent<AudioSource>();
        Animator headAnimator = head.AddComponent<Animator>();
        // SetTrigger("Eat") waits 0.5 s (25 frames of 0.02 s) and then calls stopEat on every
        // script of the head that has it.
        headAnimator.AddClip("Eat", 0.5f, "stopEat");
        headAnimator.AddClip("Pain", 0.5f, "stopPain");
        // Because it has a parent, the tongue is built active but stays asleep until the Boa root
        // is activated. It has no glyph, so it is never drawn.
        GameObject tongue = Obj("Tongue", head, 0, 0);
        tongue.AddComponent<TongueController>();
        tongue.AddComponent<Animator>();

        GameObject victimHold = Root("Victims", -0.5f, -0.5f);
        AudioClip gasp = new AudioClip("gasp"), cashIn = new AudioClip("cash in");
        Victim(victimHold, 2, 6, 3f, 0, gasp, cashIn);
        Victim(victimHold, 12, 3, 8f, 1, gasp, cashIn);

        GameObject sound = Root("SoundManager");
        sound.AddComponent<SoundController>().bgm = new AudioClip("bgm");
        sound.AddComponent<AudioSource>();

        GameObject ui = Root("UI");
        UI hud = ui.AddComponent<UI>();
        // Render prints each active label as "name: text", in the order its Text was added: Time,
        // Cash, then Menu Text.
        hud.timeUI = Label("Time", ui);
        hud.cashUI = Label("Cash", ui);
        // Menu Text is a child of Menu, so deactivating Menu also hides its text from Render.
        hud.menuUI = Obj("Menu", ui, 0, 0);
        hud.menuText = Label("Menu Text", hud.menuUI);

        // GM is the last root, so LoadScene runs its Awake after every other object's. On its own
        // object it wakes before Display, which is added after it.
        GameObject gmObject = Root("GM");
        // The fields below are set while this root is still inactive, so GM's Awake already sees
        // them.
        GM gm = gmObject.AddComponent<GM>();
        gmObject.AddComponent<Display>();
        gm.boaHold = boaHold;
        gm.victimHold = victimHold;
        gm.buildingHold = buildingHold;
        gm.enemyHold = enemyHold;
        gm.cashHold = cashHold;
        gm.borderHold = borderHold;
        gm.squeezeHold = squeezeHold;
        gm.SoundManager = sound;
        gm.UI = ui;
        // Boa is ordered head first, and each BodyController's index equals its place in this
        // list: Body is 1 and Tail is 2.
        gm.Boa.Add(head);
        gm.Boa.Add(Body("Body", boaHold, 9, 2, 'o', 1));
        gm.Boa.Add(Body("Tail", boaHold, 10, 2, 'o', 2));

        // Prefabs: inactive objects outside the scene.
        gm.Border = Obj("Border", null, 0, 0, '#').transform;
        // The three body prefabs differ only by glyph ('o', 'O', '0') and all carry index 0.
        gm.Body1 = Body("Body1", null, 0, 0, 'o', 0).transform;
        gm.Body2 = Body("Body2", null, 0, 0, 'O', 0).transform;
        gm.Body3 = Body("Body3", null, 0, 0, '0', 0).transform;
        GameObject cash = Obj("Cash", null, 0, 0, '$');
        cash.AddComponent<Cash>();
        cash.AddComponent<CircleCollider2D>();
        cash.AddComponent<Animator>();
        gm.CashPref = cash.transform;

        gm.tiers = new float[] { 5f, 15f, 40f };
        gm.values = new float[] { 2f, 3f, 5f, 10f, 20f };
        gm.cashMult = new float[] { 1.5f, 1.3f, 1.2f, 1.1f };
        gm.boaTiers = new float[] { 4f, 6f, 8f };
        gm.buildingName = "the Bank";
        // The goal is the cell of the squeeze area below the bank.
        gm.goal = new int[] { 8, 7 };
        return gm;
    }

    // Activates the scene's objects in the order they were made: each behaviour's Awake runs.
    public static void LoadScene()
    {
        // Roots wake in creation order, camera first and GM last. SetActive wakes each root's
        // children through Engine.Wake.
        foreach (GameObject go in scene)
        {
            go.SetActive(true);
        }
    }

    /// <summary>
    /// Only roots join the scene list; their children wake through them.
    /// </summary>
    static GameObject Root(string name, float x = 0f, float y = 0f)
    {
        GameObject go = Obj(name, null, x, y);
        scene.Add(go);
        return go;
    }

    // Objects without a parent are built inactive; children are made before their components, so none wakes early.
    static GameObject Obj(string name, GameObject parent, float x, float y, char glyph = '\0', string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        // Building a root inactive keeps AddComponent from running Awake, and a child inherits
        // that state through activeInHierarchy.
        if (parent == null)
        {
            go.SetActive(false);
        }
        else
        {
            go.transform.parent = parent.transform;
        }
        // This is set after the parent because the parent setter keeps the world position, which
        // would otherwise shift these local coordinates.
        go.transform.localPosition = new Vector2(x, y);
        // The '\0' default means no SpriteRenderer is added, so the object is never drawn.
        if (glyph != '\0')
        {
            go.AddComponent<SpriteRenderer>().glyph = glyph;
        }
        return go;
    }

    static GameObject Body(string name, GameObject parent, int x, int y, char glyph, int index)
    {
        GameObject body = Obj(name, parent, x, y, glyph);
        // The index and a fresh two-element dest are set before any Awake, since the root above is
        // still inactive.
        BodyController controller = body.AddComponent<BodyController>();
        controller.index = index;
        controller.dest = new int[2];
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<Animator>();
        return body;
    }

    static void Victim(GameObject hold, int x, int y, float cash, int tier, AudioClip gasp, AudioClip cashIn)
    {
        GameObject victim = Obj("Victim", hold, x, y, 'v', "Victim");
        VictimController controller = victim.AddComponent<VictimController>();
        controller.cash = cash;
        controller.tier = tier;
        controller.moveChance = 2;
        controller.dropChance = 3;
        controller.gaspSnd = gasp;
        controller.cashInSnd = cashIn;
        victim.AddComponent<Rigidbody2D>();
        victim.AddComponent<BoxCollider2D>();
        victim.AddComponent<AudioSource>();
        victim.AddComponent<Animator>();
    }

    static GameObject Label(string name, GameObject parent)
    {
        GameObject label = Obj(name, parent, 0, 0);
        label.AddComponent<Text>();
        return label;
    }
}
