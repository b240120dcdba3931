/*
 * Holds an enemy's grid cell and cash. Start rounds its local position into coord and copies it
 * into dest, which must already hold two elements. iterate runs every turn and has an empty body.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public float cash;
    public int[] coord;
    public int[] dest;
    public bool onBoard;
    public char dir = 'R';
    public int moveChance = 4;
    private Rigidbody2D rb;
    private BoxCollider2D col;

    // Use this for initialization
    void Start()
    {
        coord = new int[] { Mathf.RoundToInt(transform.localPosition.x), Mathf.RoundToInt(transform.localPosition.y) };
        System.Array.Copy(coord, dest, 2);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void iterate() {
    }
}
