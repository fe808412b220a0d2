/*
 * Keeps one character list alive across scenes; any later copy destroys itself in Awake.
 */
using UnityEngine;

public class GameCharacters : MonoBehaviour {

    public static GameCharacters instance;
    public int[] cardxLevel;
    public GameObject[] PlayerCharacters;

    void Awake () {
		if(instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
	}
}
