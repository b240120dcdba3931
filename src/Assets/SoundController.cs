/*
 * Keeps a single music player alive across scene loads and plays or pauses the background track,
 * with its volume following the static music value, which is re-read every frame.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController sndCon; // singleton references
    public static float sfx = 1f;
    public static float music = 1f;
    AudioSource sound;
    public AudioClip bgm;

    void Awake()
    {
        if (sndCon == null)
        {
            sndCon = this;

            DontDestroyOnLoad(this);
        }
        else
        {
            // A later copy destroys its own object, so the first instance stays the only one.
            DestroyImmediate(gameObject);
        }

        sound = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        sound.volume = music;
    }

    public void startMusic()
    {
        sound.clip = bgm;
        sound.Play();
    }

    public void pause(bool pause)
    {
        if (pause) { sound.Pause(); }
        else { sound.UnPause(); }
    }
}
