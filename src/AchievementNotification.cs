/*
 * Every fifth physics step, counts the set flags among "Achievement0" up to TotalAchievements-1
 * and shows the result as "claimed / total".
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementNotification : MonoBehaviour
{
    public Text notificationText;

    public int TotalAchievements;
    public GameObject AchievementBox;
    int steps = 0;
    int completed = 0;
    private void FixedUpdate()
    {
        steps++;
        // steps runs 1 to 5, so the recount happens on every fifth FixedUpdate rather than on each
        // one.
        if (steps > 4)
        {
            steps = 0;
            CountCompleted();
        }
    }
    void CountCompleted()
    {
        completed = 0;
        for (int i = 0; i < TotalAchievements; i++)
        {
            if (PlayerPrefs.GetInt("Achievement" + i, 0) > 0)
            {
                completed++;
            }
        }
        notificationText.text = completed + " / " + TotalAchievements;
    }

    public void OpenAchievemnts()
    {
        AchievementBox.SetActive(true);
    }
}
