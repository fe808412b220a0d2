using UnityEngine;

public class UpdateAniMManager : MonoBehaviour
{
    public GameObject[] Lock;
    public GameObject AniIntable;

    /// <summary>
    /// Reads the unlock keys once on start, so an unlock made later in this scene is not shown
    /// until ForIndex runs again.
    /// </summary>
    private void Start()
    {
            ForIndex();
    }
    private int Index1, Index2, Index3, Index4, Index5, Index6, Index7, Index8;
    // Update is called once per frame
    void Update()
    {

    }

    public void ForIndex(){

        // Same keys as UpdateAniManager: AniN holds N once unlocked, and a missing key reads 0,
        // which counts as locked. The lock slot is N-1. AniIntable shows only while no slot is
        // unlocked.
        Index1 = PlayerPrefs.GetInt("Ani1");
        Index2 = PlayerPrefs.GetInt("Ani2");
        Index3 = PlayerPrefs.GetInt("Ani3");
        Index4 = PlayerPrefs.GetInt("Ani4");
        Index5 = PlayerPrefs.GetInt("Ani5");
        Index6 = PlayerPrefs.GetInt("Ani6");
        Index7 = PlayerPrefs.GetInt("Ani7");
        Index8 = PlayerPrefs.GetInt("Ani8");

        if (Index1 == 1)
        {
            Lock[0].SetActive(false);
            AniIntable.SetActive(false);
        }else{
            AniIntable.SetActive(true);
        }

        if (Index2 == 2)
        {
            Lock[1].SetActive(false);
            AniIntable.SetActive(false);
        }

        if (Index3 == 3)
        {
            Lock[2].SetActive(false);
            AniIntable.SetActive(false);
        }

        if (Index4 == 4)
        {
            Lock[3].SetActive(false);
            AniIntable.SetActive(false);
        }

        if (Index5 == 5)
        {
            Lock[4].SetActive(false);
            AniIntable.SetActive(false);
        }

        if (Index6 == 6)
        {
            Lock[5].SetActive(false);
            AniIntable.SetActive(false);
        }

        if (Index7 == 7)
        {
            Lock[6].SetActive(false);
            AniIntable.SetActive(false);
        }

        if (Index8 == 8)
        {
            Lock[7].SetActive(false);
            AniIntable.SetActive(false);
        }
    }
}
