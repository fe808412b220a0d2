/*
 * Shows one day's reward tile. Start sets the day label, the amount, and either the reward
 * character's avatar or the cash sprite. UpdateInfo receives the currently claimable index and
 * picks the Available, Claimed or Locked look by comparing it with this tile's id.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyReward : MonoBehaviour
{
    public Text rewardText;
    public Text dayText;
    public Image avatarImg;
    public int rewardId;
    public int id;
    public int rewardCount = 1;
    public Sprite spCash;
    public GameObject xlock;
    public GameObject hint;
    public GameObject tickmark;
    public RewardType _rewardtype;
    public enum RewardType
    {
        card, cash
    }
    // Start is called before the first frame update
    void Start()
    {
        dayText.text = "第 " + (id + 1) + "天";
        rewardText.text = "+" + rewardCount;
        if (_rewardtype == RewardType.card)
        {
            avatarImg.sprite = GameCharacters.instance.PlayerCharacters[rewardId].GetComponent<Stats>().avatar;
        }
        else
        {
            avatarImg.sprite = spCash;
        }
    }
    public void UpdateInfo(int availableReward)
    {
        // The outline is reset first, so a tile that was Available loses its highlight once the
        // index moves past it.
        GetComponent<Outline>().effectColor = Color.white;
        GetComponent<Outline>().effectDistance = new Vector2(-2, -2);

        // For example, with availableReward 2, tiles 0 and 1 show the tick, tile 2 is highlighted
        // and later tiles stay locked.
        if (id == availableReward)
        {
            Available();
        }
        else if (id < availableReward)
        {
            Claimed();
        }
        else
        {
            Locked();
        }
    }
    void Available()
    {
        GetComponent<Outline>().effectColor = Color.yellow;
        GetComponent<Outline>().effectDistance = new Vector2(-3, -3);

        xlock.SetActive(true);
        hint.SetActive(false);
        tickmark.SetActive(false);
    }
    void Locked()
    {
        xlock.SetActive(true);
        hint.SetActive(false);
        tickmark.SetActive(false);
    }
    void Claimed()
    {
        xlock.SetActive(false);
        hint.SetActive(false);
        tickmark.SetActive(true);
    }
}
