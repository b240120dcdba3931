/*
 * A collectible that bobs on its grid cell. When touched it credits its value to a player, victim
 * or enemy, then leaves the game manager's cash list and is destroyed. Its collider stays off
 * until the first frame it is not moving. dropMotion carries it to dest, gliding or snapping, and
 * only then copies dest into coord.
 */
using UnityEngine;
using System.Collections;

public class Cash : MonoBehaviour
{
    
    public int tier;
    public int[] coord;
    public int[] dest;

    public bool moving;

    private float t0;
    private CircleCollider2D col;
    private float osciTime = 2f;


    // Use this for initialization
    void Awake()
    {
        col = GetComponent<CircleCollider2D>();
        col.enabled = false;
        coord = new int[] { Mathf.RoundToInt(transform.localPosition.x), Mathf.RoundToInt(transform.localPosition.y) };
        dest = new int[] { Mathf.RoundToInt(transform.localPosition.x), Mathf.RoundToInt(transform.localPosition.y) };
        t0 = GM.cTime;
    }
    
    // Update is called once per frame
    void Update()
    {
        if (!moving) {
            col.enabled = true;
            // Bobs 0.15 above and below the cell; with osciTime 2 the phase grows by pi/2 per
            // second, so one full cycle takes 4 seconds.
            transform.localPosition = new Vector2(coord[0], coord[1] + 0.15f * Mathf.Sin((Mathf.PI / osciTime) * (GM.cTime - t0)));
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.tag == "Player") {
            GM.playerCon().sound.PlayOneShot(GM.playerCon().boaGulp, SoundController.sfx);
            // Touching the player also refills hunger to maxHunger after eat runs.
            GM.playerCon().cash += value();
            GM.playerCon().eat();
            GM.playerCon().hunger = GM.playerCon().maxHunger;
        }
        else if (other.gameObject.tag == "Victim") {
            other.gameObject.GetComponent<VictimController>().cash += value();
        }
        else if (other.gameObject.tag == "Enemy") {
            other.gameObject.GetComponent<EnemyController>().cash += value();
        }

        // Runs for any tag, so the coin is removed even when nothing is credited.
        GM.script.launderMoney(gameObject);
        Destroy(gameObject);
    }

    public void setAni() {
        gameObject.GetComponent<Animator>().SetInteger("Tier", tier); // Cash/Procrastination Int Var
    }

    public float value() {
        return GM.script.values[tier];
    }

    public void dropped(bool arc) {
        StartCoroutine(dropMotion(arc));
    }

    IEnumerator dropMotion(bool arc) {
        float travelTime = GM.script.cashTime;
        float prog = 0;

        Vector2 start = transform.position;
        Vector2 end = new Vector2(dest[0], dest[1]) + GM.localAdj;


        moving = true;

        if (arc) {
            // A glide spreads the move over cashTime seconds; without an arc the coin goes
            // straight to end.
            while(prog < 1) {
                prog += Time.deltaTime / travelTime;
                transform.position = Vector2.Lerp(start, end, prog);

                yield return null;
            }
        }
        
        transform.position = end;
        // Setting moving false lets Update re-enable the collider and resume bobbing from the new
        // cell.
        System.Array.Copy(dest, coord, 2);

        moving = false;
    }
}
