/*
 * Moves and animates the snake and the victims on screen. Segments are hidden while they move and
 * animate, then shown again in LateUpdate, before the frame is drawn. Segments are handled in Boa
 * list order: the head through PlayerController and the rest through BodyController.
 */
using UnityEngine;

public class Display : MonoBehaviour
{

    void Start() {
    }

    void FixedUpdate () {
        if (!GM.gOver) {
            if (GM.playerCon().moving) {
                flashBoa(false);
                moveBoa();
                aniUp();
            }
        }
    }

    void Update () {
    }

    public void iterate() {
        if (GM.playerCon().moving && !GM.gOver) {
            flashBoa(false);
            moveBoa();
            aniUp();
        }
        // Victims move and animate on every turn, even when the head is not moving or the game is
        // over.
        moveVE();
        aniUpVE();
    }

    void LateUpdate() {
        flashBoa(true);
    }

    public void flashBoa(bool flash) {
        foreach (GameObject body in GM.script.Boa) {
            body.GetComponent<SpriteRenderer>().enabled = flash;
        }
    }

    public void aniUp() {
        bool head = true;
        foreach (GameObject body in GM.script.Boa) {
            body.GetComponent<SpriteRenderer>().enabled = false;
            // Only the first entry is the head; every later entry must carry a BodyController.
            if (head) {
                body.GetComponent<PlayerController>().setAni();
                body.GetComponent<PlayerController>().triggerAni();
                head = false;
            }
            else {
                body.GetComponent<BodyController>().setAni();
            }
        }
    }

    public void moveBoa() {
        PlayerController head = GM.script.Boa[0].GetComponent<PlayerController>();
        // If the head has no new cell, no segment moves, so the whole chain holds its position.
        if (head.dest[0] == head.coord[0] && head.dest[1] == head.coord[1]) {
            return;
        }
        else {
            bool head1 = true;
            foreach (GameObject body in GM.script.Boa) {
                if (head1) {
                    body.GetComponent<PlayerController>().move();
                    head1 = false;
                }
                else {
                    body.GetComponent<BodyController>().move();
                }
            }

        }
    }

    public void aniUpVE() {
        foreach (GameObject Blob in GM.script.Victim) {
            Blob.GetComponent<VictimController>().setAni();
        }
    }

    public void moveVE() {
        foreach (GameObject Blob in GM.script.Victim) {
            Blob.GetComponent<VictimController>().move();
        }
    }


}
