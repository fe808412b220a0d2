/*
 * Fills a character button's labels and avatar from the Stats component on the same object. Start
 * fetches that Stats once, then UpdateInfo copies the level, price and stats into the texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterBtn : MonoBehaviour
{
    public Text LevelText;
    public Text PriceText;
    public Text PriceText2;
    public Image avatar;
    public Sprite sp;
    public Text NameText;
    public Text HealthText;
    public Text RangeText;
    public Text DmgText;
    public Text SpeedText;
    public int level = 1;
    public int price = 10;
    public Stats _mstat;
    // Start is called before the first frame update
    void Start()
    {
        // UpdateInfo reads _mstat, so it must be set here before any call to UpdateInfo.
        _mstat = GetComponent<Stats>();
        UpdateInfo();
    }
    public void UpdateInfo()
    {
        LevelText.text = "" + level;
        PriceText.text = PriceText2.text = "" + price;
        avatar.sprite = sp;
        NameText.text = _mstat.Name;
        HealthText.text = "" + _mstat.health;
        RangeText.text = "" + _mstat.range;
        SpeedText.text = "" + _mstat.movSpeed;
        DmgText.text = "" + _mstat.dmg;
    }

}
