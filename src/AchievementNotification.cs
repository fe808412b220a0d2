using UnityEngine;
using UnityEngine.UI;

public class AchievementNotification : MonoBehaviour
{
    public Text notificationText;

    public int TotalAchievements;
    public GameObject AchievementBox;
    int i = 0;
    int completed = 0;
    /// <summary>
    /// Counts fixed steps and recounts only on every fifth one, so PlayerPrefs is read less often
    /// than fixed steps run.
    /// </summary>
    private void FixedUpdate()
    {
        i++;
        if (i > 4)
        {
            i = 0;
            CheckUpgrade();
        }
    }
    void CheckUpgrade()
    {
        completed = 0;
        // This loop variable shadows the step counter field, leaving it untouched.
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
