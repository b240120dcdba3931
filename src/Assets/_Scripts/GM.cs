/*
 * Runs the game: it keeps the static singleton, the grid of cell codes that all grid logic reads,
 * the lists of snake segments and other actors, and the turn clock. Awake gathers actors, sizes
 * the board, places the border and starts a countdown that unpauses play. Once a turn is due,
 * Update rebuilds the board, lets the player, victims and enemies act, and has Display move and
 * animate them. LateUpdate starts the win once every squeeze area is covered by the snake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GM : MonoBehaviour
{

    /// <summary>
    /// Set in Awake; other scripts reach the board and actor lists through it.
    /// </summary>
    public static GM script;
    public static SoundController SC;

    /// <summary>
    /// Indexed [x, y] over the playable cells plus a one-cell border ring; getBoard reports -2 for
    /// anything outside it.
    /// </summary>
    private int[,] board; // 0 = empty, 1 = Cash Item, 2 = Head, 3 = Body, 4 = Tail, 5 = Passable Vitim, 6 = Deadly Enemy, 7 = Wall, -1 = Out of Bounds (More for reference than anything)

    public GameObject boaHold;
    public GameObject victimHold;
    public GameObject buildingHold;
    public GameObject enemyHold;
    public GameObject cashHold;
    public GameObject borderHold;
    public GameObject squeezeHold;
    public GameObject SoundManager;

    public Transform Border;
    public Transform Body1;
    public Transform Body2;
    public Transform Body3;
    public Transform CashPref;

    public GameObject UI;

    public float turnTime = 2f; // m1 = .25, m2 = .4597, m3 = 0.8276929
    public float walkTime = 0.1f; // currently in "Glide" script
    public float cashTime = 0.2f;
    /// <summary>
    /// pTime totals all paused time, including the opening countdown; pTimeStart marks when the
    /// current pause began.
    /// </summary>
    public static float pTime; // New
    public static float pTimeStart = 0f; // New
    public string buildingName;


    public float[] tiers;
    /// <summary>
    /// values is indexed by a Cash item's tier, so it needs an entry for every tier in use.
    /// </summary>
    public float[] values;
    public float[] cashMult;

    public float[] boaTiers;
    /// <summary>
    /// Boa[0] is the head and the last entry is the tail; grow and shrink keep each segment's index
    /// equal to its list position.
    /// </summary>
    public List<GameObject> Boa = new List<GameObject>();
    public List<GameObject> Victim = new List<GameObject>();
    public List<GameObject> Enemy = new List<GameObject>();
    public List<GameObject> Cash = new List<GameObject>();
    public List<GameObject> Building = new List<GameObject>();
    public List<GameObject> SqueezeArea = new List<GameObject>();

    public int[] goal = { 8, 3 };

    public static Vector3 forw = new Vector3(0, 0, 0);
    public static Vector3 rev = new Vector3(0, 180, 0);
    public static Vector3 revHor = new Vector3(180, 0, 0);
    public static Vector3 right = new Vector3(0, 0, -90);
    public static Vector3 left = new Vector3(0, 0, 90);
    public static Vector3 halfRot = new Vector3(0, 0, 180);
    /// <summary>
    /// Unit grid steps; Pathfinder's direction numbers 0 to 3 map to north, east, south and west.
    /// </summary>
    public static int[] north = {0,1};
    public static int[] south = {0,-1};
    public static int[] west = {-1,0};
    public static int[] east = {1,0};
    public static float sTime;
    public static float lastTurn;
    public static float lastMove;
    public static float cTime;
    /// <summary>
    /// Added to grid coordinates to get positions, so cell (x, y) sits at (x - 0.5, y - 0.5).
    /// </summary>
    public static Vector2 localAdj = new Vector2(-0.5f, -0.5f);

    public static float moveTime = 0.25f;

    /// <summary>
    /// The playable interior is 15 by 8 cells; the border ring makes the board 17 by 10, with
    /// indices 0 to 16 and 0 to 9.
    /// </summary>
    public static int width = 15;
    public static int height = 8;

    public static bool paused = false;
    public static bool gOver = false;
    public static bool starting = true;
    public static bool win = false;

    // Use this for initialization
    void Awake() {
        

        script = gameObject.GetComponent<GM>();
        SC = SoundManager.GetComponent<SoundController>();

        paused = true;
        pTime = 0;
        // The coroutine runs up to its first yield right away, so Boa must already hold the head
        // when Awake runs.
        StartCoroutine(script.startCount()); // Count & Unpause 

        buildArray();

        board = new int[width+2, height+2];
        for (int i = 0; i <= width+1; i++) {
            for (int j = 0; j <= height; j++) {
                board[i,j] = 0;
            }
        }

        borderInit();

        sTime = Time.time;
        // Starting pTimeStart at sTime makes the countdown count as paused time when startCount
        // ends.
        pTimeStart = sTime;
        lastTurn = 0;
        lastMove = 0;
    }

    /// <summary>
    /// Shows 3, 2, 1 and 0 for one second each, then unpauses and starts the music, about four
    /// seconds after Awake.
    /// </summary>
    public IEnumerator startCount() {
        playerCon().moving = false;

        int t = 3;
        while (t >= 0) {
            script.UI.GetComponent<UI>().count(t);

            yield return new WaitForSeconds(1);
            t -= 1;
        }

        script.UI.GetComponent<UI>().pause(false);

        starting = false;
        paused = false;
        pTime += (Time.time - pTimeStart);

        SC.startMusic();
        
        
    }
    
    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown("p")) {
            pause();
        }

        if (!paused && !gOver) {
            // Example: start at 10 with 4 seconds paused in total, and Time.time 20 gives cTime 6.
            cTime = Time.time - (sTime + pTime);
            // lastTurn advances by exactly turnTime per turn, so at most one turn runs per frame
            // and a long frame is caught up over the following frames.
            if(cTime >= lastTurn + turnTime) {
                iterate();

                gameObject.GetComponent<Display>().iterate();
            }
        }
    }

    void LateUpdate() {
        // win keeps winner from starting twice; with no squeeze areas the count is already 0 and
        // the win begins on the first LateUpdate.
        if(!win && script.countSqueezeArea() <= 0) {
            win = true;
            StartCoroutine(script.winner());
        }
    }

    public static PlayerController playerCon() {
        return script.Boa[0].GetComponent<PlayerController>();
    }
    
    private void buildArray() {
        foreach (Transform p in victimHold.transform) {
            Victim.Add(p.gameObject);
        }
        foreach (Transform p in enemyHold.transform) {
            Enemy.Add(p.gameObject);
        }
        foreach (Transform p in buildingHold.transform) {
            Building.Add(p.gameObject);
        }
        foreach (Transform p in squeezeHold.transform) {
            SqueezeArea.Add(p.gameObject);
        }
    }

    /// <summary>
    /// Places a Border piece on each of the 2*17 + 2*8 = 50 ring cells.
    /// </summary>
    private void borderInit() {
        Vector2 bord = new Vector2(0,0);
        for (int i = 0; i <= width+1; i++) {
            for (int j = 0; j <= height+1; j++) {
                if (i == 0 || i == width+1 || j == 0 || j == height+1) {
                    bord.x = i;
                    bord.y = j;
                    GameObject borderPiece = ((Transform)Instantiate(Border, bord + localAdj, Quaternion.identity)).gameObject;
                    borderPiece.transform.parent = borderHold.transform;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the board from the actors' current cells. On a shared cell later writes win, so
    /// precedence rises through cash, victims, enemies, body and tail, head, buildings, then the
    /// border.
    /// </summary>
    public void boardUp() {
        int[] xy = new int[2];
        System.Array.Clear(board, 0, board.Length);

        // Add Cash Items
        foreach (GameObject cashy in Cash) {
            System.Array.Copy(cashy.GetComponent<Cash>().coord, xy, 2);
            board[xy[0],xy[1]] = 1;
        }
        // Add Passable Monsters
        foreach (GameObject blob in Victim) {
            System.Array.Copy(blob.GetComponent<VictimController>().coord, xy, 2);
            board[xy[0], xy[1]] = 5;
        }
        // Add Deadly Monsters
        foreach (GameObject blob in Enemy) {
            System.Array.Copy(blob.GetComponent<EnemyController>().coord, xy, 2);
            board[xy[0], xy[1]] = 6;
        }
        // Add Tail & Body Array
        for (int i = 1; i < Boa.Count; i++) {
            System.Array.Copy(Boa[i].GetComponent<BodyController>().coord, xy, 2);
            if (i == Boa.Count - 1) {
                board[xy[0], xy[1]] = 4;
            }
            else {
                board[xy[0], xy[1]] = 3;
            }
        }
        // Add Head
        System.Array.Copy(playerCon().coord, xy, 2);
        board[xy[0], xy[1]] = 2;

        // Add Buildings
        foreach (GameObject p in Building) {
            xy[0] = Mathf.RoundToInt(p.transform.localPosition.x);
            xy[1] = Mathf.RoundToInt(p.transform.localPosition.y);
            board[xy[0], xy[1]] = 7;
        }

        // Add Border
        for (int i = 0; i <= width + 1; i++) {
            for (int j = 0; j <= height + 1; j++) {
                if (i == 0 || i == width + 1 || j == 0 || j == height + 1) {
                    board[i, j] = -1;
                }
            }
        }
    }

    /// <summary>
    /// Clears the start cell first, so when start equals end the cell ends up holding boardID.
    /// </summary>
    public void boardMove(int[] start, int[] end, int boardID) {
        board[start[0], start[1]] = 0;
        board[end[0], end[1]] = boardID;
    }
    
    private void iterate() {
        // canMove stays false for the whole turn; if the player's step ends the game, victims and
        // enemies are skipped and canMove and lastTurn are left unchanged.
        playerCon().canMove = false;
        boardUp();
        playerCon().iterate();
        if (!gOver) {
            foreach (GameObject blob in Victim) {
                blob.GetComponent<VictimController>().iterate();
            }
            foreach (GameObject blob in Enemy)
            {
                blob.GetComponent<EnemyController>().iterate();
            }
            lastTurn += turnTime;

            playerCon().canMove = true;
        }    
    }

    /// <summary>
    /// Returns -2 outside 0..width+1 by 0..height+1, a code boardUp never writes, so callers can
    /// list it as passable or leave it out.
    /// </summary>
    public int getBoard(int[] x) {
        if ((x[0]<0)||(x[0]>(width+1))||(x[1]<0)||(x[1]>(height+1))) {
            return -2;
        }
        return board[x[0], x[1]];
    }

    public void launderMoney(GameObject launder) {
        this.Cash.Remove(launder);
    }

    /// <summary>
    /// Inserts a new segment just before the tail, on the tail's cell, with dest set to the segment
    /// ahead; the tail's index shifts up by one. Example: with Count 4, newInd is 3, so Body3 is
    /// used (1 + (3 - 1) % 3 = 3), the new segment takes index 3 and the tail becomes 4. Needs the
    /// tail to be a separate entry after the head.
    /// </summary>
    public void grow() {
        int newInd = Boa.Count - 1;
        GameObject newbody;
        Vector2 att = Boa[newInd - 1].transform.localPosition;

        if ((1 + (newInd - 1) % 3) == 1) {
            newbody = ((Transform)Instantiate(Body1, att + localAdj, Quaternion.identity)).gameObject;
        } else if ((1 + (newInd - 1) % 3) == 2) {
            newbody = ((Transform)Instantiate(Body2, att + localAdj, Quaternion.identity)).gameObject;
        } else {
            newbody = ((Transform)Instantiate(Body3, att + localAdj, Quaternion.identity)).gameObject;
        }
        
        newbody.name = "Body " + newInd;
        newbody.GetComponent<SpriteRenderer>().enabled = false; // Don't show first
        newbody.transform.parent = boaHold.transform;

        newbody.GetComponent<BodyController>().index = newInd;

        System.Array.Copy(Boa[newInd].GetComponent<BodyController>().coord, newbody.GetComponent<BodyController>().coord, 2);
        System.Array.Copy(Boa[newInd - 1].GetComponent<BodyController>().coord, newbody.GetComponent<BodyController>().dest, 2);
        Boa.Insert(newInd, newbody);

        Boa[newInd + 1].GetComponent<BodyController>().index = newInd + 1; // Shift Index
        
        
        // The new segment copies the tail's animation state before recomputing its own.
        Boa[newInd].GetComponent<BodyController>().contextAniState(newInd);
    }

    /// <summary>
    /// Removes the segment just before the tail; the tail first takes that segment's cAniState[2]
    /// and [3] so its sprite lines up with its new neighbour. Expects at least one body segment
    /// between head and tail.
    /// </summary>
    public void shrink() {
        int last = Boa.Count - 1;
        int secon = Boa.Count - 2;
        Boa[last].GetComponent<BodyController>().leadAniCopy(Boa[secon].GetComponent<BodyController>());

        GameObject killMe = Boa[secon];
        Boa.RemoveAt(secon);
        Destroy(killMe);

        last = Boa.Count - 1;
        Boa[last].GetComponent<BodyController>().index = last; // Shift Index
    }

    public static void pause() {
        // Ignored during the countdown and after the game ends; resuming adds the paused span to
        // pTime so cTime does not jump.
        if (gOver || starting) {
            return;
        }
        paused = !paused;
        if (paused) {
            pTimeStart = Time.time;
            script.UI.GetComponent<UI>().pause(true);
        }
        else {
            script.UI.GetComponent<UI>().pause(false);
            pTime += (Time.time - pTimeStart);
        }
        SC.pause(paused);
    }

    public IEnumerator gameOver() {
        paused = true;
        gOver = true;
        playerCon().moving = false;

        yield return new WaitForSeconds(3f);

        script.UI.GetComponent<UI>().gameOver();
    }

    public IEnumerator winner() {

        // Play continues for 0.25 seconds before it freezes.
        yield return new WaitForSeconds(0.25f);

        paused = true;
        gOver = true;
        playerCon().moving = false;

        yield return new WaitForSeconds(3f);

        script.UI.GetComponent<UI>().winner(buildingName);
    }

    /// <summary>
    /// Counts squeeze areas whose cell holds none of head, body or tail (codes 2, 3, 4). Example: 3
    /// areas with the snake on 2 of them returns 1.
    /// </summary>
    public int countSqueezeArea() {
        int sqCount = SqueezeArea.Count;
        int[] pops = { 2, 3, 4 };
        foreach (GameObject area in SqueezeArea) {
            if(pops.Contains(board[Mathf.RoundToInt(area.transform.localPosition.x), Mathf.RoundToInt(area.transform.localPosition.y)])) {
                sqCount--;
            }
        }

        return sqCount;
    }
}
