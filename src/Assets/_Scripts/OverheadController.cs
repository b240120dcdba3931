/*
 * Wraps an Animator integer named State; setting it to 1 also fires the Squeezed trigger and 2
 * fires Pain, while other values only set the integer.
 */
using UnityEngine;

public class OverheadController : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public int getState() {
        return gameObject.GetComponent<Animator>().GetInteger("State");
    }
    public void setState(int state) {
        gameObject.GetComponent<Animator>().SetInteger("State", state);
        if(state==1) {
            gameObject.GetComponent<Animator>().SetTrigger("Squeezed");
        }
        else if (state==2) {
            gameObject.GetComponent<Animator>().SetTrigger("Pain");
        }
    }
}
