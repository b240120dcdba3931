using UnityEngine;

/// <summary>
/// Drives the head, which the code treats as GM.script.Boa[0]. Body segments run from index 1 to
/// the tail at the end of the list.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public char dir = 'L'; // F up; R right; B down; L left
    public float cash = 1f; // the main counter 
    public bool canMove = true;
    public bool moving = false; // if body is currently moving
    public bool moved; // if player has moved during a time unit without body moving to current position
    public int boardID = 1; // the identification for boa in board array
    
    public bool grow; // for turns
    public bool shrink;
    public int maxHunger;
    public int hunger;
    public int[] coord = new int[2];
    public int[] dest = new int[2];
    // for animation
    public int[] cAniState = new int[3];
    public int[] pAniState = new int[3];
    public int cashTier = 0;
    public int aniState = 0;
    public int heathLedger = 3; // tongue flicks when randomly generated value is 1, chance decreased with higher value
    Vector3 newDir = GM.forw;

    public Rigidbody2D rb;
    BoxCollider2D col; // unique collision on each position on map
    public AudioSource sound;
    public AudioClip boaGulp;
    private Vector2 fp; // first finger press pos, for swiping
    private Vector2 lp; // last finger press pos, for swiping

    void Start() // spawning in at start: will generate a body that is correctly positions and facing the same way
    {
        rb = GetComponent<Rigidbody2D>();
        sound = GetComponent<AudioSource>();

        coord = new int[]{Mathf.RoundToInt(transform.localPosition.x), 
            Mathf.RoundToInt(transform.localPosition.y)};
        dest = new int[2];
        // Index 2 is the heading. It starts at 3, left, matching dir 'L'.
        cAniState = new int[]{1, 0, 3};
        cAniState = new int[]{1, 0, 3};
        hunger = maxHunger;

        GetComponent<Animator>().SetInteger("Cash Level", cashTier);
    }

    void FixedUpdate()
    {
        handleInput();
        // Compares the list size with the size cash calls for. The next move consumes the flags,
        // so the snake changes by at most one segment per move.
        if (GM.script.Boa.Count < numSegment())
        {
            grow = true;
        }
        else if (GM.script.Boa.Count > numSegment())
        {
            shrink = true;
        }
    }

    void Update()
    {
        
    }

    void handleInput() // fixes body animations, updates destinations, handles input, and moves the snake
    {
        // Input is ignored while paused, mid-move, or until GM.moveTime has passed since
        // GM.lastMove.
        if (!canMove || GM.paused || moving || GM.lastMove + GM.moveTime > GM.cTime) { swipe(); return; } // keeps a touch's start
        int angle = keyIn();
        if (angle >= 0) // if player has chosen direction, locks in movement and draws the correct facing head graphic
        {
            
            foreach (GameObject body in GM.script.Boa)
            {
                body.GetComponent<SpriteRenderer>().enabled = false;
            }
            // Must be set before nextDest, which reads cAniState[2] as the heading.
            cAniState[2] = angle;
            nextDest();
            nextBodyDest();
            // A head crash ends the turn here without setting moving or fixing animations.
            if (GM.gOver) { return; }
            fixAni();
            fixBodyAni();
            moved = true;
            moving = true;
        }
        else { moving = false; }
    }

    // for reading different input types and whether to accept movement in local scope
    int keyIn()
    {
        // Angles are 0 up, 1 right, 2 down, 3 left and -1 for none. With several keys held, a
        // beats d beats w beats s, and keys win over touches.
        if (Input.GetKey("a")) { return 3; }
        if (Input.GetKey("d")) { return 1; }
        if (Input.GetKey("w")) { return 0; }
        if (Input.GetKey("s")) { return 2; }
        return swipe();
    }

    // for detecting swiping and converting into usable input
    int swipe()
    {
        int margin = 32; // area in pixels of zone neccessary to detect swipe
        foreach (Touch toup in Input.touches)
        {
            if (toup.phase == TouchPhase.Began)
            {
                fp = toup.position;
                lp = toup.position;
            }
            if (toup.phase == TouchPhase.Moved) { lp = toup.position; }
            if (toup.phase == TouchPhase.Ended)
            {
                float x = Mathf.Abs(fp.x - lp.x);
                float y = Mathf.Abs(fp.y - lp.y);
                // Vertical wins a tie. Touch y grows upward, so a finger moving up gives 0. A drag
                // of 32 pixels or less on the main axis gives no direction.
                if (y >= x)
                {
                    if (fp.y - lp.y < -margin) { return 0; }
                    if (fp.y - lp.y > margin) { return 2; }
                }
                else
                {
                    if (fp.x - lp.x > margin) { return 3; }
                    if (fp.x - lp.x < -margin) { return 1; }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Worked numbers: cash 1 gives 3. Cash 100 gives 9, because 100 becomes 10, 10 is not above
    /// 10, and 10 adds 3. Cash 350 gives 12 (350, then 35, then 3, plus 4 twice, plus 2).
    /// </summary>
    public int numSegment() // number of body segments
    {
        // The cast truncates, so fractions of cash never count.
        int temp = (int)cash;
        int ret = 2;
        // base off of sum of log of cash by 10
        while (temp > 10) // each magnitude adds 4 bodies
        {
            temp /= 10;
            ret += 4;
        }
        if (temp > 5) { ret += 3; } // adds based on higher half
        else if (temp > 2.5) { ret += 2; }
        else { ret += 1; }
        return ret;
    }

    public void cashLevel() // determines tier for graphics; does this on move so cash tier graphics are one move behind and on time with bodies
    {
        int segs = numSegment();
        // Checked highest first, so boaTiers must ascend. The thresholds are segment counts, not
        // cash.
        if (segs >= GM.script.boaTiers[2])
        {
            cashTier = 3;
        }
        else if (segs >= GM.script.boaTiers[1])
        {
            cashTier = 2;
        }
        else if (segs >= GM.script.boaTiers[0])
        {
            cashTier = 1;
        }
        else
        {
            cashTier = 0;
        }
        // Starts at 1 because the head sets its own Animator below.
        for (int i = 1; i < GM.script.Boa.Count; i++)
        {
            GameObject body = GM.script.Boa[i];
            body.GetComponent<BodyController>().setAni();
        }
        GetComponent<Animator>().SetInteger("Cash Level", cashTier);
    }

    public void fixAni() // fix animation (graphics) of snake body part
    {
        // Keeps the previous state before it is overwritten.
        System.Array.Copy(cAniState, pAniState, 3);
        cAniState[2] = Pathfinder.compass(coord, dest); // updates animation state
        newDir = GM.forw;
        // cAniState[0] and [1] pick the graphic and [2] is the heading. Up and down keep the
        // horizontal flip: a head that faced right ([0] == 3) stays flipped, and [1] carries the
        // flip between vertical moves, as 3 after UP and 1 after DOWN.
        switch (cAniState[2])
        {
            case 0: // UP
                newDir = GM.right;
                if (cAniState[0] == 3 || cAniState[1] == 3) // if current body state graphic is flipped, include flipped in destination
                { 
                    newDir += GM.rev; 
                    cAniState[1] = 3; 
                }
                else { cAniState[1] = 1; } // otherwise orient unflipped
                cAniState[0] = 2; // second body graphic is curved, as this position is a turn
                break;
            case 2: // DOWN
                newDir = GM.left;
                if (cAniState[0] == 3 || cAniState[1] == 1) { newDir += GM.rev; cAniState[1] = 1; }
                else { cAniState[1] = 3; }
                cAniState[0] = 0;
                break;
            case 3: // LEFT
                cAniState[0] = 1;
                cAniState[1] = 0;
                break;
            case 1: // RIGHT
                cAniState[0] = 3;
                cAniState[1] = 0;
                newDir = GM.rev;
                break;
        }
    }

    public void setAni()
    {
        transform.localEulerAngles = newDir;
    }

    public void triggerAni()
    {
        // Int Range excludes the max, so the roll is 1..heathLedger and a flick comes once in
        // heathLedger tries. With 3 that is one in three.
        int temp = UnityEngine.Random.Range(1, heathLedger + 1);
        if (temp == 1) { flickTongue(); }
    }

    public void nextDest() // head: based on input, finds destination, moves there and removes tile from board, check for collisions
    {
        GM.script.boardUp();
        dest = Pathfinder.findDest(coord, cAniState[2], new int[]{0, 1});
        GM.script.boardMove(coord, dest, 2);
        // A destination equal to the current cell means the head could not move, which ends the
        // game.
        if (dest[0] == coord[0] && dest[1] == coord[1])
        {
            pain();
            StartCoroutine(GM.script.gameOver());
        }
    }
    
    public void nextBodyDest() // the little boas
    {
        GameObject body;
        // Skips the head and the tail. The tail is handled below according to grow and shrink.
        for (int i = 1; i < GM.script.Boa.Count - 1; i++)
        {
            body = GM.script.Boa[i];
            body.GetComponent<BodyController>().nextDest();
        }
        if (shrink) // update the tail body's destination: if growing, stay at last position, if shrinking, move onto the third to last position
        {
            body = GM.script.Boa[GM.script.Boa.Count - 1];
            // Needs at least three entries in Boa.
            System.Array.Copy(GM.script.Boa[GM.script.Boa.Count - 3].GetComponent<BodyController>().coord, body.GetComponent<BodyController>().dest, 2);
        }
        if (!shrink && !grow)
        {
            body = GM.script.Boa[GM.script.Boa.Count - 1];
            body.GetComponent<BodyController>().nextDest();
        }
    }

    public void fixBodyAni() // BodyController: fix all small boas
    {
        GameObject body;
        for (int i = 1; i < GM.script.Boa.Count - 1; i++)
        {
            GM.script.Boa[i].GetComponent<BodyController>().fixAni();
        }
        if (grow) // if tail is growing, visually makes tail's position show
        {
            GM.script.grow();
            body = GM.script.Boa[GM.script.Boa.Count - 2];
        }
        if (shrink) // if tail is shrinking, visually removes the position and stays
        {
            pain();
            GM.script.shrink();
            body = GM.script.Boa[GM.script.Boa.Count - 1];
            body.GetComponent<BodyController>().fixAni();
        } 
        if (!shrink && !grow)
        {
            body = GM.script.Boa[GM.script.Boa.Count - 1]; // tail follow animation
            body.GetComponent<BodyController>().fixAni();
        }
        // Cleared after one use. FixedUpdate sets them again if the count still differs.
        grow = false;
        shrink = false;
    }

    public void move() // when in moving state, move the head: is called in update so the prefabs can physically move themselves around the scene
    {
        // position updates
        rb.MovePosition(new Vector2(dest[0], dest[1]) + GM.localAdj);
        System.Array.Copy(dest, coord, 2);
        // Checked before the decrement, so starving starts when hunger reaches 0 and repeats on
        // every move while it stays below 1.
        if (hunger < 1) { starve(); }
        hunger--;
        moving = false;
        // Stamps the time that handleInput compares against GM.moveTime.
        GM.lastMove = GM.cTime;
    }

    public void starve()
    {
        // The cost is (0.7 + 0.1 per segment) percent of cash, at least 0.05. Cash 100 with 9
        // segments loses 1.6. Cash 1 with 3 segments loses the 0.05 floor, so about 20 starving
        // moves from 1 end the game.
        float expCost = 0.7f + 0.1f * numSegment();
        float moCost = Mathf.Max(expCost * 0.01f * cash, 0.05f);
        cash = Mathf.Max(0f, cash - moCost);
        if (cash < 0.01f)
        {
            pain();
            StartCoroutine(GM.script.gameOver());
        }
    }

    public void iterate() // called on each in-game time update (1 second)
    {
        // Auto-steps only when no input move happened this tick, keeping the last heading in
        // cAniState[2]. Game over is checked before the body segments move.
        if (!moved)
        {
            nextDest();
            if (GM.gOver) { return; }
            nextBodyDest();
            fixAni();
            fixBodyAni();
            moving = true;
        }
        moved = false;
        grow = false;
        shrink = false;
    }

    public void flickTongue() // tongue is flicking, with option to interrupt if neccessary
    {
        transform.GetChild(0).gameObject.GetComponent<TongueController>().setState(1);
    }

    public void interruptTongue()
    {
        transform.GetChild(0).gameObject.GetComponent<TongueController>().interrupt();
    }

    public void eat()
    {
        interruptTongue();
        gameObject.GetComponent<Animator>().SetInteger("State", 1);
        gameObject.GetComponent<Animator>().SetTrigger("Eat");
    }

    public void stopEat()
    {
        gameObject.GetComponent<Animator>().SetInteger("State", 0);
        cashLevel();
        flickTongue();
    }

    public void pain()
    {
        // The tier is refreshed first so the pain pose uses the current size.
        cashLevel();
        gameObject.GetComponent<Animator>().SetInteger("State", 2);
        gameObject.GetComponent<Animator>().SetTrigger("Pain");
        transform.GetChild(0).gameObject.GetComponent<TongueController>().setState(2);
    }

    public void stopPain()
    {
        cashLevel();
        // Resets only while the tongue is still in its pain state, so a newer flick is not cut
        // short.
        if (GM.gOver == false && transform.GetChild(0).gameObject.GetComponent<TongueController>().getState() == 2)
        {
            gameObject.GetComponent<Animator>().SetInteger("State", 0);
            interruptTongue();
        }
    }
}
