/*
 * Rebuilds the profile view on each Setup: it destroys the previous panels, creates one
 * AchievementPanel per achievement under the container, and fills the level, XP and gold texts.
 * AchievementPanel calls Setup again after a reward is claimed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ProfileWindow : MonoBehaviour
{
    public Text playerLvlField;
    public Text playerXPField;
    public Text playerGoldField;
    public GameObject achievementsContainer;
    public AchievementPanel achievementPrefab;

    List<AchievementPanel> achievementPanels = new List<AchievementPanel>();

    public void Setup()
    {
        if (achievementPanels.Count > 0)
        {
            foreach (AchievementPanel aPanel in achievementPanels)
            {
                Destroy(aPanel.gameObject);
            }
        }
       
        // Destroy takes effect at the end of the frame, but the list is emptied right away so new
        // panels are tracked separately.
        achievementPanels.Clear();

        for (int i = 0; i < AchievementsManager.achs.Count; i++)
        {
            AchievementPanel achP = Instantiate(achievementPrefab);
            achP.transform.SetParent(achievementsContainer.transform);
            // SetParent keeps world scale by default, so local scale is reset to match the prefab.
            achP.transform.localScale = Vector3.one;
            achP.Setup(AchievementsManager.achs[i]);
            achievementPanels.Add(achP);
            // The text fields are set inside the loop, so they update only when at least one
            // achievement exists.
            playerXPField.text = AchievementsManager.CurrentXP.ToString() + " / " + AchievementsManager.XPToNextLevel.ToString();
            playerLvlField.text = (AchievementsManager.CurrentLvl + 1).ToString();
            playerGoldField.text = AchievementsManager.CurrentGold.ToString();
        }
    }
}
