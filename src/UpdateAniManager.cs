/*
 * Unlocks up to eight lock slots from PlayerPrefs: key AniN holds the value N once slot N-1 is
 * unlocked, and a missing key reads 0, which leaves the slot locked. ForIndex re-reads all eight
 * keys on every frame through Update, and for each unlocked slot it hides the lock and enables the
 * button. ShowVideoBtn unlocks a slot through an ADManager video call and writes the same key, so
 * later ForIndex passes keep that slot unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateAniManager : MonoBehaviour {
    public GameObject[] Lock;
    public GameObject[] AniIntable;

    private void Start() {

    }

    /// <summary>
    /// Only used inside ForIndex, where each holds the value just read.
    /// </summary>
    private int Index1, Index2, Index3, Index4, Index5, Index6, Index7, Index8;
    void Update()
    {
        // Polling each frame picks up unlocks written anywhere; Start is empty, so the first
        // refresh is the first Update.
        ForIndex();
    }

    public void ForIndex() {

        Index1 = PlayerPrefs.GetInt("Ani1");
        Index2 = PlayerPrefs.GetInt("Ani2");
        Index3 = PlayerPrefs.GetInt("Ani3");
        Index4 = PlayerPrefs.GetInt("Ani4");
        Index5 = PlayerPrefs.GetInt("Ani5");
        Index6 = PlayerPrefs.GetInt("Ani6");
        Index7 = PlayerPrefs.GetInt("Ani7");
        Index8 = PlayerPrefs.GetInt("Ani8");

        // Each check compares with the slot's own number, so a stored 1 under Ani2 would not
        // unlock slot 1; the method only unlocks and never shows a lock or disables a button
        // again.
        if (Index1 == 1)
        {
            Lock[0].SetActive(false);
            AniIntable[0].transform.GetComponent<Button>().interactable = true;
        }

        if (Index2 == 2)
        {
            Lock[1].SetActive(false);
            AniIntable[1].transform.GetComponent<Button>().interactable = true;
        }

        if (Index3 == 3)
        {
            Lock[2].SetActive(false);
            AniIntable[2].transform.GetComponent<Button>().interactable = true;
        }

        if (Index4 == 4)
        {
            Lock[3].SetActive(false);
            AniIntable[3].transform.GetComponent<Button>().interactable = true;
        }

        if (Index5 == 5)
        {
            Lock[4].SetActive(false);
            AniIntable[4].transform.GetComponent<Button>().interactable = true;
        }

        if (Index6 == 6)
        {
            Lock[5].SetActive(false);
            AniIntable[5].transform.GetComponent<Button>().interactable = true;
        }

        if (Index7 == 7)
        {
            Lock[6].SetActive(false);
            AniIntable[6].transform.GetComponent<Button>().interactable = true;
        }

        if (Index8 == 8)
        {
            Lock[7].SetActive(false);
            AniIntable[7].transform.GetComponent<Button>().interactable = true;
        }

    }

    public void ShowVideoBtn(int Ani) {

        // The lambda is the first argument to ADManager and holds the whole unlock, so nothing
        // below happens until ADManager invokes it.
        ADManager._instance.showVideo
            (
            () =>
            {

                // Ani values 1 to 8 map to slot Ani-1; any other value matches no case and does
                // nothing.
                switch (Ani)
                {

                    case 1:
                        // Storing Ani itself gives the value ForIndex compares with, and the card
                        // key is Ani+7, so Ani 1 sets uCard8 and Ani 8 sets uCard15.
                        PlayerPrefs.SetInt("Ani1", Ani);
                        PlayerPrefs.SetInt("uCard" + 8, 1);

                        // The slot is unlocked here straight away, without waiting for the next
                        // ForIndex pass.
                        Lock[0].SetActive(false);
                        AniIntable[0].transform.GetComponent<Button>().interactable = true;
                        break;

                    case 2:
                        PlayerPrefs.SetInt("Ani2", Ani);
                        PlayerPrefs.SetInt("uCard" + 9, 1);

                        Lock[1].SetActive(false);
                        AniIntable[1].transform.GetComponent<Button>().interactable = true;
                        break;

                    case 3:
                        PlayerPrefs.SetInt("Ani3", Ani);
                        PlayerPrefs.SetInt("uCard" + 10, 1);

                        Lock[2].SetActive(false);
                        AniIntable[2].transform.GetComponent<Button>().interactable = true;
                        break;

                    case 4:
                        PlayerPrefs.SetInt("Ani4", Ani);
                        PlayerPrefs.SetInt("uCard" + 11, 1);

                        Lock[3].SetActive(false);
                        AniIntable[3].transform.GetComponent<Button>().interactable = true;
                        break;

                    case 5:
                        PlayerPrefs.SetInt("Ani5", Ani);
                        PlayerPrefs.SetInt("uCard" + 12, 1);

                        Lock[4].SetActive(false);
                        AniIntable[4].transform.GetComponent<Button>().interactable = true;
                        break;

                    case 6:
                        PlayerPrefs.SetInt("Ani6", Ani);
                        PlayerPrefs.SetInt("uCard" + 13, 1);

                        Lock[5].SetActive(false);
                        AniIntable[5].transform.GetComponent<Button>().interactable = true;
                        break;

                    case 7:
                        PlayerPrefs.SetInt("Ani7", Ani);
                        PlayerPrefs.SetInt("uCard" + 14, 1);

                        Lock[6].SetActive(false);
                        AniIntable[6].transform.GetComponent<Button>().interactable = true;
                        break;

                    case 8:
                        PlayerPrefs.SetInt("Ani8", Ani);
                        PlayerPrefs.SetInt("uCard" + 15, 1);

                        Lock[7].SetActive(false);
                        AniIntable[7].transform.GetComponent<Button>().interactable = true;
                        break;
                }
            }, null);
    }

}
