using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Card widget of the character browser and the deck; shows the Stats on the same object.
/// </summary>
public class Card : MonoBehaviour
{
    public Stats mstat;
    public bool locked;
    public Image avatar;
    public Text LevelText;
    public Text CostText;
    public GameObject Lock;

    void Start()
    {
        UpdateInfo();
    }
    /// <summary>
    /// Takes mstat itself, so it also works when called before Start.
    /// </summary>
    public void UpdateInfo()
    {
        mstat = GetComponent<Stats>();
        // Ids up to 7 are open from the start; later ones wait for uCard<id>, written by a
        // purchase or a rewarded video.
        locked = mstat.id > 7 && PlayerPrefs.GetInt("uCard" + mstat.id, 0) != 1;
        avatar.sprite = mstat.avatar;
        LevelText.text = "" + mstat.level;
        CostText.text = "" + mstat.price;
        Lock.SetActive(locked);
    }
}
