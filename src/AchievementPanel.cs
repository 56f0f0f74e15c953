/*
 * Shows one achievement in a UI panel: name, formatted description, a background color by unlocked
 * state, a progress fill, and a reward button while gold is unclaimed. Clicking that button marks
 * the reward claimed and adds the gold through AchievementsManager. For repeated achievements with
 * a further level, it also clears the claimed flag and advances the level. It then rebuilds the
 * enclosing ProfileWindow.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementPanel : MonoBehaviour
{
    public Text nameField;
    public Text descriptionField;
    public Color lockedColor;
    public Color unlockedColor;
    /// <summary>
    /// Holds the last achievement given to Setup; AchievementsUI compares it to decide whether to
    /// hide the notification.
    /// </summary>
    public Achievement achievement;

    public Button rewardButton;
    public Image progressImage;

    /// <summary>
    /// The text, button and image fields are optional and null-checked, but an Image on the same
    /// object is required for the color.
    /// </summary>
    public void Setup(Achievement ach)
    {
        if (nameField != null)
        {
            nameField.text = ach.name;
        }

        if (descriptionField != null)
        {
            descriptionField.text = ach.Description;
        }

        GetComponent<Image>().color = ach.Unlocked ? unlockedColor : lockedColor; 

        achievement = ach;

        if (rewardButton != null)
        {
            // XP is paid by AchievementsManager at unlock, so the button covers only gold and
            // shows only for positive amounts.
            if (!ach.rewardReceived && ach.Unlocked && ach.RewardedGold > 0)
            {
                rewardButton.gameObject.SetActive(true);
                rewardButton.GetComponentInChildren<Text>().text = "+" + ach.RewardedGold;
                // A reused panel such as the notification drops the listener of its earlier
                // achievement, so the button claims only the one it shows.
                rewardButton.onClick.RemoveAllListeners();
                rewardButton.onClick.AddListener(() => {
                    // The lambda captures ach, so it acts on the achievement of this Setup call.
                    ach.rewardReceived = true;
                    AchievementsManager.AddGold(ach.RewardedGold);
                    rewardButton.gameObject.SetActive(false);
                    // FUNCTION mode always has a next level, while MANUAL has one only below
                    // achLevels.Count; with 3 levels at level 2, 2 < 3 lets it advance to 3.
                    if ((ach.repeated) && ((ach.calculatingMethod == Achievement.CalculatingMethod.FUNCTION) ||
                        (ach.calculatingMethod == Achievement.CalculatingMethod.MANUAL && ach.currentLevel < ach.achLevels.Count)))
                    {
                        // Cleared so the next level's gold can be claimed once it unlocks.
                        ach.rewardReceived = false;
                        ach.NextLevel();
                    }
                    // Rebuilds the whole window, when the panel is in one, to reflect the new level
                    // and gold.
                    ProfileWindow window = GetComponentInParent<ProfileWindow>();
                    if (window != null)
                    {
                        window.Setup();
                    }

                });
            }
            else
            {
                rewardButton.gameObject.SetActive(false);
            }
        }

        if (progressImage != null)
        {
            int cur = ach.CurrentProgress;
            int max = ach.MaxProgress;
            // A ratio such as 3 of 5 gives 0.6; Image.fillAmount keeps the value within 0 to 1.
            progressImage.fillAmount = (float)cur / (float)max;
        }
    }
}
