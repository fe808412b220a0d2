/*
 * Shows one mission row: it reads a claimed flag and a progress counter from PlayerPrefs, fills
 * the labels, images and progress bar from the mission and reward settings, then picks one of
 * three visual states. UpdateAchievement runs on every enable and again after Claim, and it starts
 * the fill coroutine and calls normal, Available or unlocked. Claim hands the reward settings to
 * the shared RewardBox, opens it, and saves the claimed flag so later refreshes show the row as
 * done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Achievement : MonoBehaviour
{
    public enum AchievementType
    {
        kill,
        play,
        win,
    }
    public enum RewardType
    {
        xp,
        coins,
        card,
    }
    /// <summary>
    /// Also forms the claimed-flag key "Achievement"+id, which AchievementNotification counts; two
    /// rows with the same id share one flag, so claiming one marks both.
    /// </summary>
    public int Achievmentid;

    public AchievementType mAchievementType;
    [HideInInspector]
    public int currentAchievment;
    string AchievmentName = "成就";
    public int maxAchievements = 1;
    string AchievementVariable = "任务";
    public int TargetId;
    [Space(5)]
    public Text rewardnameText;
    public Text MissionObjectiveText;
    public Text RemainingText;
    public Text RewardText;
    public Image TargetImg;
    public Text TargetText;
    public Image rewardImage;
    [HideInInspector]
    public bool completed;
    [HideInInspector]
    public bool available;
    [Space(5)]
    public Sprite xpImg;
    [Space(5)]
    public Sprite moneyImg;
    [Space(5)]
    public Sprite WinImg;
    public RewardType mRewardType;
    public int rewardId;
    public int rewardCount;
    public Image FillBar;
    public Text MissionNumberText;
    public RewardBox _Rewardbox;
    public Color normalColor;
    public Color highlightColor;
    public GameObject ClaimBtn;
    public GameObject tick;
    /// <summary>
    /// Refreshing on every enable keeps the row in step with counters that changed while it was
    /// hidden.
    /// </summary>
    void OnEnable()
    {
        UpdateAchievement();
    }
    void UpdateAchievement()
    {
        MissionNumberText.text = "任务 # " + (Achievmentid + 1);
        // A stored value above zero means the reward was claimed; nothing in this class sets
        // completed back to false.
        if (PlayerPrefs.GetInt("Achievement" + Achievmentid, 0) > 0)
        {
            completed = true;
        }

        switch (mAchievementType)
        {
            case AchievementType.kill:
                AchievmentName = "击杀 " + maxAchievements + " " + GameCharacters.instance.PlayerCharacters[TargetId].GetComponent<Stats>().Name + "s 在对局中";
                TargetImg.sprite = GameCharacters.instance.PlayerCharacters[TargetId].GetComponent<Stats>().avatar;
                // The counter key embeds TargetId, so each target character has its own kill
                // counter, separate from its spawn counter below.
                AchievementVariable = "已击杀" + TargetId;
                TargetText.text = "击杀";
                break;
            case AchievementType.play:
                AchievmentName = "生成 " + maxAchievements + " " + GameCharacters.instance.PlayerCharacters[TargetId].GetComponent<Stats>().Name + "s 在对局中";
                TargetImg.sprite = GameCharacters.instance.PlayerCharacters[TargetId].GetComponent<Stats>().avatar;
                AchievementVariable = "已生成" + TargetId;
                TargetText.text = "完成";
                break;
            case AchievementType.win:
                TargetImg.sprite = WinImg;
                AchievementVariable = "胜利";
                AchievmentName = "获胜 " + maxAchievements + " 对局";
                TargetText.text = ""+maxAchievements;
                break;
        }
        MissionObjectiveText.text = AchievmentName;
        switch (mRewardType)
        {
            case RewardType.xp:
                rewardnameText.text = "经验";
                rewardImage.sprite = xpImg;
                break;
            case RewardType.card:
                rewardnameText.text = GameCharacters.instance.PlayerCharacters[rewardId].GetComponent<Stats>().Name;
                rewardImage.sprite = GameCharacters.instance.PlayerCharacters[rewardId].GetComponent<Stats>().avatar;
                break;
            case RewardType.coins:
                rewardnameText.text = "现金";
                rewardImage.sprite = moneyImg;
                break;
        }

        // Stored progress is clamped to 0..maxAchievements: a stored 7 with a maximum of 5 shows
        // "5 / 5" and counts as reached.
        currentAchievment = Mathf.Clamp(PlayerPrefs.GetInt(AchievementVariable, 0), 0, maxAchievements);
        RewardText.text = "+" + rewardCount;

        RemainingText.text = currentAchievment + " / " + maxAchievements;

        StartCoroutine(fillprogressBar());

        // A claimed row shows as claimed whatever its progress; an unclaimed row becomes claimable
        // only once progress reaches the maximum.
        if (!completed)
        {
            if (currentAchievment >= maxAchievements)
            {
                Available();
            }
            else
            {
                normal();
            }
        }
        else
        {
            unlocked();
        }
    }

    IEnumerator fillprogressBar()
    {
        FillBar.fillAmount = 0;
        // The cast avoids integer division: 3 of 5 gives 0.6, not 0.
        float t = (float)currentAchievment / maxAchievements;
        Debug.Log("" + Achievmentid + " : " + t);

        // Grows by 0.01 every 0.02 s, so a target of 0.6 takes about 60 steps, roughly 1.2 s; the
        // last step can pass the target by less than 0.01.
        while (FillBar.fillAmount < t)
        {
            FillBar.fillAmount += 0.01f;
            yield return new WaitForSeconds(0.02f);
        }
    }

    void normal()
    {
        GetComponent<Outline>().effectColor = normalColor;
        available = false;
        ClaimBtn.SetActive(true);
        ClaimBtn.GetComponent<Button>().interactable = false; 
    }
    void unlocked()
    {
        GetComponent<Outline>().effectColor = normalColor;
        ClaimBtn.SetActive(false);
        tick.SetActive(true);
        available = false;
    }
    void Available()
    {
        GetComponent<Outline>().effectColor = highlightColor;
        ClaimBtn.SetActive(true);
        available = true;
        ClaimBtn.GetComponent<Button>().interactable = true;
    }

    public void Claim()
    {
        // XP and coins both travel in Cashtogive; cards use numCards for the count and cardId for
        // which character.
        switch (mRewardType)
        {
            case RewardType.xp:
                _Rewardbox.mRewardType = RewardBox.RewardType.xp;
                _Rewardbox.Cashtogive = rewardCount;
                break;
            case RewardType.card:
                _Rewardbox.mRewardType = RewardBox.RewardType.card;
                _Rewardbox.numCards = rewardCount;
                _Rewardbox.cardId = rewardId;
                break;
            case RewardType.coins:
                _Rewardbox.mRewardType = RewardBox.RewardType.coins;
                _Rewardbox.Cashtogive = rewardCount;
                break;
        }

        _Rewardbox.gameObject.SetActive(true);

        // Save writes the flag at once, so the claim is on disk even if the app stops before
        // PlayerPrefs would normally write.
        PlayerPrefs.SetInt("Achievement" + Achievmentid, 1);
        PlayerPrefs.Save();

        // The refresh re-reads the flag just saved, so the row switches to the claimed state with
        // the button hidden and the tick shown.
        UpdateAchievement();

        completed = true;
        available = false;

    }
}
