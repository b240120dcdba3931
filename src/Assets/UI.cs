/*
 * Shows the elapsed game clock and the player's cash each frame, and reuses one menu panel and its
 * text for pause, game over, the start countdown and the win message. The player is taken from the
 * first entry of GM.script.Boa in Start, so that list must already hold the head by then.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
    public GameObject timeUI;
    public GameObject cashUI;
    public GameObject menuUI;
    public GameObject menuText;
    public GameObject playerObject;
    PlayerController player;
    int minutes = 0;
    int seconds = 0;
    // Start is called before the first frame update
    void Start()
    {
        playerObject = GM.script.Boa[0];
        player = playerObject.GetComponent<PlayerController>();
    }

    // Update is called once per frame
    void Update()
    {
        // Example: 125.4 seconds rounds to 125, giving 02:05; minutes stop at 99 while seconds
        // keep cycling.
        seconds = Mathf.RoundToInt(GM.cTime) % 60;
        minutes = Mathf.Min(Mathf.RoundToInt(GM.cTime) / 60, 99);
        string s1 = minutes.ToString("00") + ":" + seconds.ToString("00");
        // Cash is capped at 99999.99 and shown with two decimals.
        string s2 = Mathf.Min(player.cash, 99999.99f).ToString("0.00");
        timeUI.GetComponent<Text>().text = s1;
        cashUI.GetComponent<Text>().text = s2;
    }

    public void pause(bool paused)
    {
        if (paused)
        {
            menuText.GetComponent<Text>().text = "PAUSE";
        }
        // Unpausing only hides the panel and leaves its text unchanged.
        menuUI.SetActive(paused);
    }

    public void gameOver()
    {
        menuText.GetComponent<Text>().text = "GAME OVER"; 
        menuUI.SetActive(true);
    }

    public void winner (string building) // when player beats top cash tier
    {
        seconds = Mathf.RoundToInt(GM.cTime) % 60;
        minutes = Mathf.Min(Mathf.RoundToInt(GM.cTime) / 60, 99);
        string s1 = minutes.ToString("00") + ":" + seconds.ToString("00");
        string s2 = Mathf.Min(player.cash, 99999.99f).ToString("0.00");
        // The smaller font fits the longer message, and nothing in this class sets it back.
        menuText.GetComponent<Text>().fontSize = 8;
        menuText.GetComponent<Text>().text = "Cash Boa broke " + building + "!\nYou got $" + s2 + " in " + s1 + ".";
        menuUI.SetActive(true);
    }

    public void count(int n) // counting at start of game
    {
        if (n == 0)
        {
            menuText.GetComponent<Text>().text = "GO!";
        }
        else
        {
            menuText.GetComponent<Text>().text = n.ToString("0");
        }
        menuUI.SetActive(true);
    }
}
