using UnityEngine;

/// <summary>
/// One snake segment. Boa[0] is the head with a PlayerController; segments run from index 1, and
/// the last one is the tail.
/// </summary>
public class BodyController : MonoBehaviour
{

    public int index;
    public int boardID;
    public int[] coord;
    public int[] dest;
    
    public Rigidbody2D rb;
    
    private BoxCollider2D col;

    public int tileType;
    /// <summary>
    /// Directions are 0..3, and (d + 2) % 4 gives the opposite one, e.g. 3 -&gt; 1.
    /// </summary>
    public int[] cAniState = new int[5]; // 0:HFlip, 1:VFlip ; 2:last HFlip, 3: last VFlip ; 4: tileType = 2
    public int[] pAniState = new int[5]; 

    private Vector3 newDir = GM.forw;
    



    // Use this for initialization
    void Awake() {
        rb = GetComponent<Rigidbody2D>();
        coord = new int[] { Mathf.RoundToInt(transform.localPosition.x), Mathf.RoundToInt(transform.localPosition.y) };
        System.Array.Copy(coord, dest, 2);
        
        cAniState = new int[] { 1, 0, 3, 0, 0 };
        pAniState = new int[] { 1, 0, 3, 0, 0 };

        tileType = 0;

        // Cycles "Bling" through 1..6 by index, e.g. index 7 -> 1 + 6 % 6 = 1.
        gameObject.GetComponent<Animator>().SetInteger("Bling", 1 + (index - 1)%6);
	}

    void FixedUpdate() {
    }

    void Update() {
    }

    void LateUpdate() {
        // Display.flashBoa(false) hides the sprites during the update; this shows them again
        // before the frame is drawn.
        gameObject.GetComponent<SpriteRenderer>().enabled = true;
    }

    /// <summary>
    /// Reads cAniState of the segment ahead (the head for index 1). The result depends on whether
    /// that segment has already run fixAni this turn.
    /// </summary>
    public void fixAni() {
        // Reset vars & Set last AniState
        newDir = GM.forw;
        cAniState[4] = 0;
        // Snapshot taken before any overwrite, so pAniState holds last turn's values; the tileType
        // 2 check compares against it.
        System.Array.Copy(cAniState, pAniState, 5);

        // Most recent chain member's Icoming direction
        cAniState[0] = (pAniState[2] + 2) % 4; // Incoming direction = Direction of Y
        cAniState[1] = pAniState[3];

        if(index == 1) {
            cAniState[2] = (GM.playerCon().cAniState[0] + 2) % 4; // Direction of next X = last Direction of Y
            cAniState[3] = GM.playerCon().cAniState[1]; // last Direction of X
        }
        else {
            cAniState[2] = (GM.script.Boa[index - 1].GetComponent<BodyController>().cAniState[0] + 2) % 4; // Direction of next X = last Direction of Y
            cAniState[3] = GM.script.Boa[index - 1].GetComponent<BodyController>().cAniState[1]; // last Direction of X
        }


        // Check for Turns
        //  Check if end of body
        if(index == (GM.script.Boa.Count-1)) {
            // The tail has nothing behind it, so its incoming direction is taken as the reverse of
            // its exit.
            cAniState[0] = (cAniState[2] + 2) % 4; // Incoming direction = Exit Direction
            cAniState[1] = cAniState[3]; // Vertical Flip = Mirroring Next X direction
        }
        //  Check if Turn
        else if (((cAniState[0] + cAniState[2]) % 4 == 1) || ((cAniState[0] + cAniState[2]) % 4 == 3)) {
            //  Check if U-turn
            if(cAniState[3] == cAniState[0]) {
                // Reached only when the in and out directions are perpendicular, so their sum is
                // odd, e.g. 0 + 1 = 1 or 2 + 3 = 5 -> 1.
                tileType = -1; // U TURN !!
                cAniState[1] = cAniState[2];
            }
            else {
                tileType = 1; // Turn
                cAniState[1] = (cAniState[2] + 2) % 4;
            }
        }
        //  Not a turn
        else {
            tileType = 0;
            // A straight piece whose flip changed since last turn becomes tileType 2 and gets an
            // extra 180 turn below.
            if (cAniState[3] != pAniState[3]) {
                cAniState[4] = 1;
                tileType = 2;
            }
        }



        // Fix Sprite orientation
        switch (cAniState[0]) {

            // Rotation is keyed on the incoming direction; a flip flag adds a 180 about Y (rev) or
            // X (revHor).
            case 0:
                newDir += GM.left;
                if (cAniState[1] == 1) {
                    newDir += GM.rev;
                }              
                
                break;

            case 2:
                newDir = GM.right;
                if (cAniState[1] == 3) {
                    newDir += GM.rev;
                }

                break;

            case 3:
                newDir = GM.halfRot;
                if (cAniState[1] == 0) {
                    newDir += GM.revHor;
                }

                break;

            default:
                if (cAniState[1] == 2) {
                    newDir += GM.revHor;
                }

                break;
        }
        

        // Revert 180 for TileType 2
        if (cAniState[4] == 1) {
            newDir += GM.rev;
        }
    }

    /// <summary>
    /// Used by GM.grow on a new segment: it starts from the state of the segment behind it (ind +
    /// 1), then fixAni recomputes from the one ahead.
    /// </summary>
    public void contextAniState(int ind) {
        BodyController it = GM.script.Boa[ind + 1].GetComponent<BodyController>();
        System.Array.Copy(it.cAniState, cAniState, 5);
        System.Array.Copy(cAniState, pAniState, 5);
        fixAni();
        gameObject.GetComponent<Animator>().SetInteger("Bling", 1 + (ind - 1)%6);
    }

    /// <summary>
    /// Used by GM.shrink: the tail takes the exit direction of the removed segment and faces
    /// straight into it.
    /// </summary>
    public void leadAniCopy(BodyController source) {
        cAniState[2] = source.cAniState[2]; // Direction of next X = last Direction of Y
        cAniState[3] = source.cAniState[3]; // last Direction of X
        cAniState[0] = (cAniState[2] + 2) % 4; // Com. in = X direction
        cAniState[1] = cAniState[3]; // V Flip = Last Horizontal
        cAniState[4] = 0;
    }

    /// <summary>
    /// The rotation computed in fixAni only becomes visible here, when Display.aniUp calls it.
    /// </summary>
    public void setAni() {
        gameObject.GetComponent<Animator>().SetInteger("Cash Level", GM.playerCon().cashTier);
        gameObject.GetComponent<Animator>().SetInteger("Bend", tileType);
        transform.localEulerAngles = newDir;
    }

    /// <summary>
    /// Each segment targets the coord of the segment ahead. The tail writes 4 on the board and the
    /// others write 3.
    /// </summary>
    public void nextDest() {
        int bID = 3;
        if (index == GM.script.Boa.Count - 1) {
            bID = 4;
        }
        if (index == 1) {
            System.Array.Copy(GM.playerCon().coord, dest, 2);
        } else if(index == GM.script.Boa.Count - 1) {
            // Grow is handled before shrink; the plain follow below runs only when neither flag is
            // set.
            if (GM.playerCon().grow) {
                index++;
                System.Array.Copy(coord, dest, 2); // Last body holds still
            }
            if (GM.playerCon().shrink) {
                index--;
                System.Array.Copy(GM.script.Boa[index - 2].GetComponent<BodyController>().coord, dest, 2); // Move to second body
            }
            if (!GM.playerCon().shrink && !GM.playerCon().grow) {
                System.Array.Copy(GM.script.Boa[index - 1].GetComponent<BodyController>().coord, dest, 2);
            }
        } else {
            System.Array.Copy(GM.script.Boa[index - 1].GetComponent<BodyController>().coord, dest, 2);
        }
        // The old cell is cleared before the new one is marked, so a tail holding still (dest ==
        // coord) stays marked.
        GM.script.boardMove(coord, dest, bID);
    }

    /// <summary>
    /// coord is updated only here. localAdj shifts the integer grid by half a cell to the tile
    /// centre.
    /// </summary>
    public void move() {
        rb.MovePosition(new Vector2(dest[0], dest[1]) + GM.localAdj);
        System.Array.Copy(dest, coord, 2);
    }

    public void iterate() {
        nextDest();
        fixAni();
    }
}
