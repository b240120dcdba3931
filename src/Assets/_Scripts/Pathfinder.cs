/*
 * Grid helpers over the game manager's board for choosing moves. Neighbour checks read the board
 * code one step away and test it against a caller's list of passable codes. The two findDest
 * overloads pick one neighbouring cell, either by a fixed turn order from a heading or by
 * Manhattan distance to a target, and return the start array itself when no neighbour is passable.
 * Direction numbers are 0 north, 1 east, 2 south, 3 west throughout.
 */
using UnityEngine;

public class Pathfinder : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Cells off the board read as -2, so they count as passable only if -2 is in the list.
    /// </summary>
    public static bool checkPass(int[] start, int[] dir, int[] passable) {
        int[] trans = { (start[0] + dir[0]), (start[1] + dir[1]) };
        int point = GM.script.getBoard(trans);
        foreach (int type in passable) {
            if (point == type) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Result order is north, east, south, west, indexed by the direction numbers.
    /// </summary>
    public static bool[] getSur(int[] start, int[] passable) { // 0: Up, 1: Right, 2: Down, 3: Left
        bool[] result = { true, true, true, true };
        result[0] = checkPass(start, GM.north, passable);
        result[1] = checkPass(start, GM.east, passable);
        result[2] = checkPass(start, GM.south, passable);
        result[3] = checkPass(start, GM.west, passable);
        return result;
    }

    /// <summary>
    /// Each row of cells is a candidate cell, ranked three ways: the target itself or an interior
    /// cell other than avoid; an interior cell equal to avoid; any other border cell. The closest
    /// row in the best non-empty rank wins, ties go to the earlier row, and -1 comes back when no
    /// row is closer than width + height + 2.
    /// </summary>
    public static int minDistanceDest(int[,] cells, int[] end, int[] avoid) {
        int size = cells.GetLength(0);
        int minOpen = GM.width + GM.height + 2;
        int minBack = minOpen;
        int minBorder = minOpen;
        int dist = minOpen;
        int open = -1;
        int back = -1;
        int border = -1;

        bool notAvoided = true;
        for (int i = 0; i < size; i++) {
            dist = Mathf.Abs(end[0] - cells[i, 0]) + Mathf.Abs(end[1] - cells[i, 1]);
            notAvoided = (cells[i, 0] != avoid[0]) || (cells[i, 1] != avoid[1]);
            if ( (dist == 0) || ( (!Pathfinder.onBorder(cells[i, 0], cells[i, 1])) && notAvoided ) ) {
                if (dist < minOpen) {
                    minOpen = dist;
                    open = i;
                }
            }
            else if( (dist == 0) || (!Pathfinder.onBorder(cells[i, 0], cells[i, 1])) ) { 
                if (dist < minBack) {
                    minBack = dist;
                    back = i;
                }
            }
            else {
                if (dist < minBorder) {
                    minBorder = dist;
                    border = i;
                }
            }
        }
        if (open != -1) {
            return open;
        }
        else if (back != -1) {
            return back;
        }
        else {
            return border;
        }
    }
    
    /// <summary>
    /// The heading sets the order: keep going, turn clockwise, turn anticlockwise, then reverse.
    /// Example: dir 1 rotates {0, 1, 3, 2} to {1, 2, 0, 3}, trying east, south, north, west.
    /// Headings outside 1 to 3 act as north.
    /// </summary>
    public static int[] findDest(int[] start, int dir, int[] passable) { // "Last Direction" Method
        int[] result = new int[2];
        int[] dirChoice = { 0, 1, 3, 2 };
        int dirMod = 0;
        int dirDec = -1;
        bool[] dirs = Pathfinder.getSur(start, passable);

        if (countTrue(dirs) < 1) { // If contained inside, return start
            return start;
        }


        switch (dir) {
            case 1:
                dirMod = 1;
                break;
            case 2:
                dirMod = 2;
                break;
            case 3:
                dirMod = 3;
                break;
            default:
                dirMod = 0;
                break;
        }
        for (int i = 0; i < 4; i++) {
            dirChoice[i] = (dirChoice[i] + dirMod) % 4;
        }
        foreach (int d in dirChoice) {
            if (dirs[d]) {
                dirDec = d;
                break;
            }
        }
        if (dirDec < 0) {
            return start; // couldnt move, return start
        }


        System.Array.Copy(start, result, 2);

        // Turns the chosen direction into a one-cell step; the default case is north.
        switch(dirDec) {
            case 1:
                result[0]++;
                break;
            case 2:
                result[1]--;
                break;
            case 3:
                result[0]--;
                break;
            default:
                result[1]++;
                break;
        }
        return result;
    }

    /// <summary>
    /// Open neighbours are listed in north, east, south, west order, so minDistanceDest breaks ties
    /// in that order.
    /// </summary>
    public static int[] findDest(int[] start, int[] end, int[] avoid, int[] passable) {
        int[] result = new int[2];
        int[,] dirArr;
        int l = 0;
        int c = 0;
        int i = 0;
        bool[] dirs = Pathfinder.getSur(start, passable);
        l = Pathfinder.countTrue(dirs);
        if (l < 1) { // If contained inside, return start
            return start;
        }

        dirArr = new int[l, 2];

        foreach(bool dir in dirs) {
            if (dir) {
                dirArr[c, 0] = start[0];
                dirArr[c, 1] = start[1];
                switch(i) {
                    case 1:
                        dirArr[c, 0]++;
                        break;
                    case 2:
                        dirArr[c, 1]--;
                        break;
                    case 3:
                        dirArr[c, 0]--;
                        break;
                    default:
                        dirArr[c, 1]++;
                        break;
                }
                c++;
            }
            i++;
        }

        c = minDistanceDest(dirArr, end, avoid);
        if(c == -1) {
            return start;
        }
        result[0] = dirArr[c, 0];
        result[1] = dirArr[c, 1];

        return result;
    }

    public static int countTrue(bool[] arr) {
        int c = 0;
        for(int i = 0; i < arr.Length; i++) {
            if (arr[i]) {
                c++;
            }
        }
        return c;
    }
    
    /// <summary>
    /// Gives the direction along the larger axis of the offset; equal magnitudes, including no
    /// offset, choose the vertical. Example: (2, 2) to (5, 4) gives 1, and (2, 2) to (4, 5) gives
    /// 0.
    /// </summary>
    public static int compass(int[] start, int[] finish) {
        int xMag = finish[0] - start[0];
        int yMag = finish[1] - start[1];
        if (Mathf.Abs(xMag) > Mathf.Abs(yMag)) {
            if (xMag > 0) {
                return 1;
            }
            else {
                return 3;
            }
        }
        else {
            if (yMag >= 0) {
                return 0;
            }
            else {
                return 2;
            }
        }
    }

    /// <summary>
    /// True for the ring cells and anything outside the board, false for x in 1..width and y in
    /// 1..height.
    /// </summary>
    public static bool onBorder(int[] start) {
        if (start[0] > 0 && start[0] < GM.width + 1 && start[1] > 0 && start[1] < GM.height + 1) {
            return false;
        }
        else {
            return true;
        }
    }

    public static bool onBorder(int x, int y) {
        if (x > 0 && x < GM.width + 1 && y > 0 && y < GM.height + 1) {
            return false;
        }
        else {
            return true;
        }
    }

    /// <summary>
    /// Smallest Manhattan distance from start to any cell holding boardID; returns width + height +
    /// 2 = 25 when none exists.
    /// </summary>
    public static int minDist(int[] start, int boardID) {
        int minDist = GM.width + GM.height + 2, dist = minDist, bID = -2;
        for (int i = 0; i <= GM.width + 1; i++) {
            for (int j = 0; j <= GM.height + 1; j++) {
                dist = Mathf.Abs(i - start[0]) + Mathf.Abs(j - start[1]);
                bID = GM.script.getBoard(new int[] { i, j });
                if (dist < minDist && bID == boardID) {
                    minDist = dist;
                }
            }
        }
        return minDist;
    }

    /// <summary>
    /// Picks uniformly among cells exactly dist away that hold boardID. With no match,
    /// Random.Range(0, 0) returns 0 and the untouched first row, (0, 0), is returned.
    /// </summary>
    public static int[] randAtDist(int[] start, int dist, int boardID) {
        int[,] dirArr = new int[(GM.width+2)*(GM.height+2), 2];
        int index = 0, bID = -2, manhat = -1;
        for (int i = 0; i <= GM.width + 1; i++) {
            for (int j = 0; j <= GM.height + 1; j++) {
                manhat = Mathf.Abs(i - start[0]) + Mathf.Abs(j - start[1]);
                bID = GM.script.getBoard(new int[] { i, j });
                if (dist == manhat && bID == boardID) {
                    dirArr[index, 0] = i; 
                    dirArr[index, 1] = j;
                    index++;
                }
            }
        }
        int randIndex = Random.Range(0, index);
        return new int[] { dirArr[randIndex, 0], dirArr[randIndex, 1] };
    }
}
