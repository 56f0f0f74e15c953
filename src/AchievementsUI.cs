/*
 * Persistent singleton that links the manager's events to the UI. On Start it picks the portrait
 * or landscape profile window, loads achievements, and subscribes to unlock and level-up events so
 * each shows a three-second notification. Opening the profile window pauses time by setting
 * timeScale to 0, and closing it restores the saved value; Escape closes it. Debug mode draws
 * IMGUI buttons that add progress, XP and gold.
 */
using UnityEngine;
using System.Collections;

public class AchievementsUI : MonoBehaviour {

    public ProfileWindow profileWindowHorizontal;
    public ProfileWindow profileWindowVertical;
    ProfileWindow profileWindow;
    public AchievementPanel notification;
    public bool debug = false;
    public static AchievementsUI Instance;

    Vector2 scrollPos = Vector2.zero;

    void Awake()
    {
        // Later copies, for example from a reloaded scene, are destroyed; the first instance keeps
        // its event subscriptions.
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    // Use this for initialization
    void Start () {
        // Chosen once at Start: a screen taller than wide uses the vertical window.
        profileWindow = (Screen.height > Screen.width) ? profileWindowVertical : profileWindowHorizontal;		
        notification.gameObject.SetActive(false);
        AchievementsManager.LoadAchievements();
        // Subscribed after loading, so unlocks can be shown from the first progress call.
        AchievementsManager.OnUnlock += ShowNotify;
        AchievementsManager.OnLevelUp += ShowLevelUpNotify;
    }	

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseProfileWindow();
        }
    }

    IEnumerator ShowNotification(Achievement ach)
    {
        notification.Setup(ach);
        notification.gameObject.SetActive(true);
        // Real time is used so the countdown still runs while timeScale is 0 with the profile
        // window open.
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < startTime + 3)
        {
            yield return null;
        }
        // A later notice that took the panel over hides it itself.
        if (notification.achievement == ach)
        {
            notification.gameObject.SetActive(false);
        }
    }

    public void ShowNotify(Achievement ach)
    {
        StartCoroutine(ShowNotification(ach));
    }

    /// <summary>
    /// Builds a throwaway Achievement only to reuse the notification panel; the level is shown plus
    /// one, as elsewhere.
    /// </summary>
    public void ShowLevelUpNotify(int level)
    {
        Achievement notyLevelAch = new Achievement();
        notyLevelAch.name = "Level Up!";
        notyLevelAch.description = "Your level now is: " + (level + 1).ToString();
        notyLevelAch.rewardedXP = 0;
        StartCoroutine(ShowNotification(notyLevelAch));
    }

    public void ShowProfileWindow()
    {
        profileWindow.gameObject.SetActive(true);
        profileWindow.Setup();
        // The current timeScale is saved so closing restores it; a game slowed to 0.5 returns to
        // 0.5.
        tempTScale = Time.timeScale;
        Time.timeScale = 0;
    }

    float tempTScale = 1f;
    /// <summary>
    /// Escape calls this even when the window is not open, setting timeScale to tempTScale, which
    /// starts at 1.
    /// </summary>
    public void CloseProfileWindow()
    {
        profileWindow.gameObject.SetActive(false);
        Time.timeScale = tempTScale;
    }

    void OnGUI()
    {
        if (!debug)
            return;
        GUI.Label(new Rect(0, 0, 100, 50), "Achievements Debug Mode");
        if (AchievementsManager.achs.Count > 0)
        {
            // Scroll content height is count × 30, so every button can be reached.
            int buttonsHeight = 30;
            scrollPos = GUI.BeginScrollView(new Rect(0, 50, Screen.width / 5, Screen.height / 2), scrollPos, new Rect(0, 0, Screen.width / 5, AchievementsManager.achs.Count * buttonsHeight),false, true);
            for (int i = 0; i < AchievementsManager.achs.Count; i++)
            {               
                if (GUI.Button(new Rect(0, buttonsHeight * i, Screen.width / 5, buttonsHeight), AchievementsManager.achs[i].id + " : " + AchievementsManager.achs[i].CurrentProgress + "/" + AchievementsManager.achs[i].MaxProgress))
                {
                    // Goes through the manager so the normal unlock, XP and notification path
                    // runs.
                    AchievementsManager.AddProgress(AchievementsManager.achs[i].id, 1);
                }
            }
            GUI.EndScrollView();
        }

        if (GUI.Button(new Rect(Screen.width - Screen.width / 5, 0, Screen.width / 5, 50), AchievementsManager.CurrentXP + "/" + AchievementsManager.XPToNextLevel + "\n Player Level: " + (AchievementsManager.CurrentLvl+1).ToString()))
        {
            AchievementsManager.AddXP(10000);
            Debug.Log("Added 10000 XP");
        }
        if (GUI.Button(new Rect(Screen.width - Screen.width / 5, 50, Screen.width / 5, 50), "Gold: " + AchievementsManager.CurrentGold.ToString()))
        {
            AchievementsManager.AddGold(10000);
            Debug.Log("Added 10000 Gold");
        }
    }

}
