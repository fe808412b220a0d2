using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup that grants a reward each time it is opened.
/// </summary>
public class RewardBox : MonoBehaviour
{
    public enum RewardType
    {
        xp,
        coins,
        card,
    }
    public RewardType mRewardType;
    public int Cashtogive;
    public int numCards;
    public int cardId;
    public Text RewardText;

    void OnEnable()
    {
        StartCoroutine(Grant());
    }
    /// <summary>
    /// DailyRewardManager sets the fields just after opening the box, so they are read once the
    /// frame is over.
    /// </summary>
    IEnumerator Grant()
    {
        yield return new WaitForEndOfFrame();
        switch (mRewardType)
        {
            case RewardType.xp:
                PlayerPrefs.SetInt("Xp", PlayerPrefs.GetInt("Xp", 0) + Cashtogive);
                RewardText.text = "+" + Cashtogive + " 经验";
                break;
            case RewardType.coins:
                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) + Cashtogive);
                RewardText.text = "+" + Cashtogive + " 现金";
                break;
            case RewardType.card:
                // Cards found start at 1, as CharacterView reads them.
                PlayerPrefs.SetInt("CardsFound" + cardId, PlayerPrefs.GetInt("CardsFound" + cardId, 1) + numCards);
                RewardText.text = "+" + numCards + " " + GameCharacters.instance.PlayerCharacters[cardId].GetComponent<Stats>().Name;
                break;
        }
        PlayerPrefs.Save();
    }

    public void Ok()
    {
        gameObject.SetActive(false);
    }
}
