using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A walker on the board that carries cash, drops some while walking and multiplies it on reaching
/// an interest goal.
/// </summary>
public class VictimController : MonoBehaviour
{
    public float cash; // amount of cash determines tier -- cash is lost on drop
    public int tier; // tier of victim (0 - low, 3 - top)
    public int moveChance = 4; // higher chance, slower victim will move
    public int dropChance = 4; // higher chance, slower victim will drop cash
    public int boardID; // determines identity on board
    public bool goalSeek; // if true, victim is travelling to a goal, if false, victim has reached goal and is going to despawn in place next update
    public int[] coord = new int[2]; // current position
    public int[] prev = new int[2]; // last position was in - useful for drop cash
    public int[] dest = new int[2]; // where they will go next update - where they go when coord is 0, default value for painting and such
    public int[] goal = new int[]{8, 3}; // where their interest is directed towards; tuple corresponds with cash tier
    public bool walking;
    public bool squeezed;
    Rigidbody2D rb;
    BoxCollider2D col; // unique collision on each position on map
    AudioSource sound;
    public AudioClip gaspSnd;
    public AudioClip cashInSnd;

    public int cAniState = 1;
    Vector3 newDir = GM.forw;

    // Start is called before the first frame update
    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        col = GetComponent<BoxCollider2D>();
        sound = GetComponent<AudioSource>();

        coord = new int[]{Mathf.RoundToInt(transform.localPosition.x), 
            Mathf.RoundToInt(transform.localPosition.y)}; // reason why positions should be whole numbers, lmfao
        System.Array.Copy(coord, dest, 2); // sets default position idle at initialzation
        walking = false;
        squeezed = false;
    }

    void Start()
    {
        newGoal(true);
    }

    void Update() // collider
    {
        if (!walking) { col.enabled = true; }
        if (checkSqueeze()) { squeeze(); }
    }

    public void iterate() // moving
    {
        // Int Range excludes the max, so the victim steps with chance 1 in moveChance, 1 in 4 by
        // default.
        int select = Random.Range(1, moveChance + 1);
        // The squeeze pose lasts at most until the next tick.
        GetComponent<Animator>().SetBool("Squeeze", false);
        if (select == 1) { nextDest(); }
    }

    public void rollDrop() // dropping
    {
        int select = Random.Range(1, dropChance + 1);
        // Drops on the cell just left, never when that cell is on the border.
        if (select == 1 && !Pathfinder.onBorder(prev))
        {
            drop();
        }
    }

    public void updateTier()
    {
        // Highest threshold first, so tiers must ascend.
        if (cash >= GM.script.tiers[2])
        {
            tier = 3;
        }
        else if (cash >= GM.script.tiers[1])
        {
            tier = 2;
        }
        else if (cash >= GM.script.tiers[0])
        {
            tier = 1;
        }
        else
        {
            tier = 0;
        }
    }

    void squeeze()
    {
        // Update checks every frame, so this guard keeps one squeeze from dropping cash
        // repeatedly. Only newGoal(true) clears it.
        if (squeezed)
        {
            return;
        }
        squeezed = true;
        GetComponent<Animator>().SetBool("Squeeze", true);
        sound.PlayOneShot(gaspSnd, SoundController.sfx);
        int[] victimCube = GM.playerCon().dest;
        // Cash arcs, one tier above the victim's, toward a cell picked around the head's next
        // cell. Then the victim heads for the border.
        victimCube = Pathfinder.randAtDist(victimCube, Pathfinder.minDist(victimCube , 0), 0);
        cashDrop(victimCube, tier + 1, true);
        newGoal(false);
    }

    void unsqueeze()
    {
        squeezed = false;
    }
    
    bool checkSqueeze() // checks whether the victim is squeezed in place
    {
        // Never squeezed on the border. Elsewhere it is squeezed when countTrue over the
        // surrounding cells is zero.
        if (Pathfinder.onBorder(coord))
        { return false; }
        if (0 < Pathfinder.countTrue(Pathfinder.getSur(coord, new int[]{0, 1}))) // if any surrounding cell matches, dont do anything
        { return false; }
        return true; // otherwise squeezed
    }

    void drop()
    {
        // The tier is refreshed first so the dropped note matches current cash. Cash never falls
        // below 1.
        updateTier();
        cashDrop(prev, tier, false);
        cash = Mathf.Max(cash - GM.script.values[tier], 1f);
    }

    public void newGoal(bool newGoalSeek)
    {
        int temp;
        if (newGoalSeek)
        {
            // GM.script.goal holds flat x,y pairs, so temp is an even index. A length of 6 gives
            // 0, 2 or 4.
            temp = 2 * Random.Range(0, 1 + (GM.script.goal.Length - 1) / 2);
            goal[0] = GM.script.goal[temp];
            goal[1] = GM.script.goal[temp + 1];
            unsqueeze();
        }
        else
        {
            // Cash is multiplied only when leaving a seek. A squeeze during a seek also pays out.
            if (goalSeek == true)
            {
                cash *= GM.script.cashMult[tier];
                sound.PlayOneShot(cashInSnd, SoundController.sfx);
            }
            // pick random border position as new goal
            temp = Random.Range(1, 1 + 2 * (GM.width + GM.height));
            int temp2 = 0;
            if(temp <= 2 * GM.width)
            {
                temp2 = ((temp - 1) / GM.width) * (GM.height + 1);
                temp = (temp % GM.width) + 1;
            }
            else
            {
                temp -= 2 * GM.width;
                temp2 = (temp % GM.height) + 1;
                temp = ((temp - 1) / GM.height) * (GM.width + 1);
            }
            goal = new int[]{temp, temp2};
        }
        // Set last, since the payout check above reads the old value.
        goalSeek = newGoalSeek;
    }

    public void move()
    {
        StartCoroutine(walk());
    }

    IEnumerator walk() // physically moves the character about over time
    {
        Vector2 start = new Vector2(coord[0], coord[1]) + GM.localAdj;
        Vector2 end = new Vector2(dest[0], dest[1]) + GM.localAdj;
        Vector2 dif = end - start;
        float prog = 0f;
        float speed = GM.script.walkTime; // time it takes to go one cell over
        bool cDropping = false;

        // coord jumps to dest at once, so board logic sees the new cell while the sprite is still
        // moving. The collider stays off until Update sees walking false.
        System.Array.Copy(dest, coord, 2);
        walking = true;
        col.enabled = false;
        // A zero-length step skips the walk animation.
        if (dif.magnitude > float.Epsilon)
        {
            GetComponent<Animator>().SetBool("Walking", true);
            while (prog < 1f)
            {
                // Covers one cell in walkTime seconds. Lerp clamps any overshoot, and the position
                // is snapped to end afterwards.
                prog += Time.deltaTime / speed;
                rb.MovePosition(Vector2.Lerp(start, end, prog));
                yield return null;
                // rollDrop runs once per walk, after the first frame.
                if (!cDropping)
                {
                    rollDrop();
                    cDropping = true;
                }
            }
            GetComponent<Animator>().SetBool("Walking", false);
            transform.position = end;
        }
        walking = false;
    }

    public void nextDest()
    {
        int[] avoid = new int[]{0, 1, -1};
        // prev still holds the cell before coord here. It is updated just after.
        dest = Pathfinder.findDest(coord, goal, prev, avoid); // search AI in Pathfinder for last node reachable
        cAniState = Pathfinder.compass(coord, dest);
        System.Array.Copy(coord, prev, 2); // remember the previous position
        // update board
        GM.script.boardMove(coord, dest, 5);
        // if victim is going to reach destinatino whether its walkable or non, trigger new goal
        if (coord[0] == goal[0] && coord[1] == goal[1])
        {
            // Arrival is tested on coord, the cell already reached. A border goal starts a new
            // seek, and an interest goal sends the victim to the border.
            bool temp = Pathfinder.onBorder(goal);
            newGoal(temp);
        }
    }

    public void cashDrop(int[] end, int val, bool arc)
    {
        GameObject cash;
        Vector2 instPos = transform.position;
        // CashPref is instantiated as a Transform.
        cash = ((Transform)Instantiate(GM.script.CashPref, 
            instPos, Quaternion.identity)).gameObject;
        cash.transform.parent = GM.script.cashHold.transform;
        // The note starts on the victim's cell and travels to end.
        System.Array.Copy(coord, cash.GetComponent<Cash>().coord, 2);
        System.Array.Copy(end, cash.GetComponent<Cash>().dest, 2);
        GM.script.Cash.Add(cash);
        cash.GetComponent<Cash>().tier = val;
        cash.GetComponent<Cash>().setAni();
        cash.GetComponent<Cash>().dropped(arc);
    }

    public void setAni()
    {
        // Only 1 and 3 change facing. Other headings keep the last one.
        if (cAniState == 1)
        { newDir = GM.forw; }
        else if (cAniState == 3)
        { newDir = GM.rev; }
        transform.localEulerAngles = newDir;
    }
}
