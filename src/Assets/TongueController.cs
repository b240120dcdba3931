/*
 * Drives the tongue's Animator through its integer State parameter: setState(1) also fires Flick,
 * setState(2) also fires Pain, and interrupt puts State back to 0.
 */
using UnityEngine;

public class TongueController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public int getState()
    {
        return gameObject.GetComponent<Animator>().GetInteger("State");
    }

    public void setState(int i)
    {
        gameObject.GetComponent<Animator>().SetInteger("State", i);
        // Any other value only sets State and fires no trigger.
        if (i == 1)
        {
            gameObject.GetComponent<Animator>().SetTrigger("Flick");
        }
        else if (i == 2)
        {
            gameObject.GetComponent<Animator>().SetTrigger("Pain");
        }
    }

    public void interrupt()
    {
        gameObject.GetComponent<Animator>().SetInteger("State", 0);
    }
}
