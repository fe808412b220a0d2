/*
 * Plays background music through this object's AudioSource and button sounds through a separate
 * SFXPlayer, keeping one static instance that survives scene loads. Each play method does nothing
 * when its clip is unassigned.
 */
using UnityEngine;

// Attach my Object 
public class BGM : MonoBehaviour {

    public static BGM instance;

    public AudioClip music;
    public AudioClip victoryMusic;
    public AudioClip lostMusic;
    public AudioClip btnSound;
    public AudioClip btnSound2;
    public AudioSource SFXPlayer;

    AudioSource MusicPlayer;


    void Start () {
		MusicPlayer = GetComponent<AudioSource>();

        // A newer BGM replaces an older one: the old object is destroyed and this one starts the
        // main track.
        if(instance) { Destroy(instance.gameObject); instance = null; }

        if (!instance)
        {
            instance = this;

            transform.position = FindObjectOfType<Camera>().transform.position;
            MusicPlayer.clip = music;
            MusicPlayer.Play();
            DontDestroyOnLoad(this.gameObject);
        }
    }

    public void BtnClickSFX()
    {
        if (btnSound)
        {
            SFXPlayer.PlayOneShot(btnSound);
        }
    }

    public void BtnClickSFX2()
    {
        if (btnSound2)
        {
            SFXPlayer.PlayOneShot(btnSound2);
        }
    }

    public void playVictoryMusic()
    {
        if (victoryMusic)
        {
            // Swapping the clip and calling Play stops the current track and starts this one.
            MusicPlayer.clip = victoryMusic;
            MusicPlayer.Play();
        }
    }

    public void playGameOverMusic()
    {
        if (lostMusic)
        {
            MusicPlayer.clip = lostMusic;
            MusicPlayer.Play();
        }
    }
 }
