/*
 * Runs a reward cycle over indexes 0 to 6 saved in PlayerPrefs. isRewardAvailable reads the last
 * claim time and index, then works out the claimable index or the countdown to it. Start and
 * FixedUpdate use its result to toggle the claim button and the timer, and UpdateInfo hands
 * availableReward to every tile. Claim and the ad callback fill the RewardBox and store the
 * claimed index and time that isRewardAvailable reads next.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DailyRewardManager : MonoBehaviour
{
    public int lastReward = -1;
    public int availableReward = -1;
    public DateTime lastRewardTime;
    public Text TimeRemainingText;
    public DailyReward[] _dailyRewards;
    public RewardBox _Rewardbox;
    public GameObject ClaimBtn;
    public GameObject reaminigTime;
    // Start is called before the first frame update
    void Start()
    {
        if (!PlayerPrefs.HasKey("lastReward"))
        {
            PlayerPrefs.SetInt("lastReward", -1);
            PlayerPrefs.Save();
        }
        // UpdateInfo runs before isRewardAvailable sets availableReward. On this first call the
        // tiles see the initial -1, so all show Locked until FixedUpdate refreshes them.
        UpdateInfo();
        if (isRewardAvailable())
        {
            ClaimBtn.SetActive(true);
            reaminigTime.SetActive(false);
        }
        else
        {
            ClaimBtn.SetActive(false);
            reaminigTime.SetActive(true);
        }
    }
    void UpdateInfo()
    {
        foreach (DailyReward item in _dailyRewards)
        {
            item.UpdateInfo(availableReward);
        }
    }
    private void FixedUpdate()
    {
        // Runs every physics step, so the countdown text and button state stay current as time
        // passes.
        UpdateInfo();
        if (isRewardAvailable())
        {
            ClaimBtn.SetActive(true);
            reaminigTime.SetActive(false);
        }
        else
        {
            ClaimBtn.SetActive(false);
            reaminigTime.SetActive(true);
        }
    }
    /// <summary>
    /// Besides returning a result, this sets availableReward, lastReward and the countdown text,
    /// and may reset the saved index. Callers read those fields after it runs.
    /// </summary>
    bool isRewardAvailable()
    {
        availableReward = 0;
        if (PlayerPrefs.HasKey("lastRewardTime"))
        {
            var timestr = PlayerPrefs.GetString("lastRewardTime");
            lastRewardTime = Convert.ToDateTime(timestr);
            TimeSpan time = DateTime.Now - lastRewardTime;
            var hours = time.TotalHours;
            var days = hours / 24;


            lastReward = PlayerPrefs.GetInt("lastReward", 0);
            availableReward = lastReward + 1;
            // Between one and two days after the last claim, the next index is claimable, wrapping
            // from 6 back to 0. For example, 30 h gives days = 1.25.
            if (days >= 1f && days < 2)
            {
                if (availableReward > 6)
                {
                    availableReward = 0;
                }
                return true;
            }
            else if (days < 1)
            {
                // During the cooldown, availableReward stays at lastReward + 1, so the claimed
                // tile and every tile before it show Claimed.
                var seconds = time.TotalSeconds;
                // Counts down the rest of 24 hours, e.g. 3600 s left shows 01 时 00 分 00 秒.
                seconds = 86400 - Mathf.Abs((float)seconds);


                // The cast applies to seconds before the division, so this is integer division.
                // For example, 5400 s left gives HH 1, then MM 30 and SS 0.
                int HH = (int)seconds / 3600;
                seconds = seconds - (HH * 3600);
                int MM = (int)(seconds / 60);
                seconds = seconds - (MM * 60);
                int SS = (int)(seconds % 60);
                TimeRemainingText.text = HH.ToString("00") + " 时 " + MM.ToString("00") + " 分 " + SS.ToString("00") + " 秒 ";
                return false;
            }
            else
            {
                // Two or more days without a claim restarts the cycle at index 0.
                availableReward = 0;
                PlayerPrefs.SetInt("lastReward", -1);
                PlayerPrefs.Save();
                return true;
            }

        }
        // With no saved claim time, nothing has been claimed yet, and availableReward stays 0.
        return true;
    }
    public void Claim()
    {

        _Rewardbox.gameObject.SetActive(true);
        if (_dailyRewards[availableReward]._rewardtype == DailyReward.RewardType.card)
        {
            _Rewardbox.mRewardType = RewardBox.RewardType.card;
            _Rewardbox.numCards = _dailyRewards[availableReward].rewardCount;
            _Rewardbox.cardId = _dailyRewards[availableReward].rewardId;
        }
        else
        {
            _Rewardbox.mRewardType = RewardBox.RewardType.coins;
            _Rewardbox.Cashtogive = _dailyRewards[availableReward].rewardCount;
        }
        PlayerPrefs.SetInt("lastReward", availableReward);
        // The time string saved here is parsed back by Convert.ToDateTime in isRewardAvailable.
        PlayerPrefs.SetString("lastRewardTime", System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
        PlayerPrefs.Save();
    }
    public void ClaimFreeAdReward(int availableReward)
    {

        // The parameter shadows the field, so the reward index comes from the caller. The
        // rewarding steps run inside the callback handed to showVideo.
        ADManager._instance.showVideo(() =>
        {
            _Rewardbox.gameObject.SetActive(true);
            if (_dailyRewards[availableReward]._rewardtype == DailyReward.RewardType.card)
            {
                _Rewardbox.mRewardType = RewardBox.RewardType.card;
                _Rewardbox.numCards = _dailyRewards[availableReward].rewardCount;
                _Rewardbox.cardId = _dailyRewards[availableReward].rewardId;
            }
            else
            {
                _Rewardbox.mRewardType = RewardBox.RewardType.coins;
                _Rewardbox.Cashtogive = _dailyRewards[availableReward].rewardCount;
            }
            PlayerPrefs.SetInt("lastReward", availableReward);
            PlayerPrefs.SetString("lastRewardTime", System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
            PlayerPrefs.Save();
        }, null);
    }
}
