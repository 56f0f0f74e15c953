/*
 * Static store for achievements and the player's XP, gold and level. XP, gold and level live in
 * PlayerPrefs. The achievement list and the level-curve parameters come from XML through
 * LoadAchievements, which fills PlayerLevels and has to run before any XP is compared. AddProgress
 * unlocks achievements, raises OnUnlock and pays XP through AddXP, which raises OnLevelUp once per
 * level gained. Some events are logged to Facebook when its SDK is initialized.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class AchievementsManager
{
    public delegate void UnlockHandler(Achievement ach);
    public static event UnlockHandler OnUnlock;
    public delegate void LevelUpHandler(int level);
    public static event LevelUpHandler OnLevelUp;

    [XmlElement("Achievements")]
    public static List<Achievement> achs = new List<Achievement>();

    /// <summary>
    /// Coefficients of the curve that LoadAchievements turns into PlayerLevels.
    /// </summary>
    public static PlayerLevelsInfo levelsInfo;

    public static Achievement GetAchievementByID(string id)
    {
        return achs.Find(x => x.id == id);
    }

    private static string achXmlPath = "xml/ach";
    private static string levelsXmlPath = "xml/levels";

    /// <summary>
    /// XP thresholds indexed by level, 0 to 98; the UI shows level + 1.
    /// </summary>
    public static int[] PlayerLevels = new int[99];

    #region XP fields
    public static int CurrentXP
    {
        get { return PlayerPrefs.GetInt("PlayerXP", 0); }
        private set { PlayerPrefs.SetInt("PlayerXP", value); }
    }
    public static int CurrentGold
    {
        get { return PlayerPrefs.GetInt("PlayerGold", 0); }
        private set { PlayerPrefs.SetInt("PlayerGold", value); }
    }
    public static int CurrentLvl
    {
        get { return PlayerPrefs.GetInt("PlayerLevel", 0); }
        private set { PlayerPrefs.SetInt("PlayerLevel", value); }
    }


    /// <summary>
    /// Threshold of the level after the current one; at the last index it returns the current
    /// level's own threshold.
    /// </summary>
    public static int XPToNextLevel
    {
        get
        {
            return (CurrentLvl < PlayerLevels.Length - 1) ? PlayerLevels[CurrentLvl + 1] : PlayerLevels[CurrentLvl];
        }
    }
    #endregion

    /// <summary>
    /// CurrentXP is cumulative and is not reset on level-up, so it is compared against absolute
    /// thresholds.
    /// </summary>
    public static void AddXP(int count)
    {
        if (CurrentLvl < PlayerLevels.Length)
        {
            CurrentXP += count;            
            if (CurrentXP >= XPToNextLevel)
            {
                // The loop normally runs once; i-- repeats it while XP still reaches the next
                // threshold. So one large gain that passes the thresholds of levels 1 and 2 raises
                // the level from 0 to 2, with two OnLevelUp calls.
                for (int i = 0; i < 1; i++)
                {
                    if (CurrentLvl < PlayerLevels.Length - 1)
                    {
                        CurrentLvl++;
                        OnLevelUp(CurrentLvl);
                        if (Facebook.Unity.FB.IsInitialized)
                        {
                            Facebook.Unity.FB.LogAppEvent("fb_mobile_level_achieved: " + (CurrentLvl + 1).ToString()+ " lvl.");
                        }
                        if ((CurrentLvl < PlayerLevels.Length) && (CurrentXP >= XPToNextLevel))
                        {
                            i--;
                        }
                    }
                    else
                    {
                        // At the top level, XP is held at the last threshold.
                        CurrentXP = XPToNextLevel;
                    }
                }                
            }                           
        }
    }

    public static void AddProgress(string id, int count)
    {
        Achievement ach = GetAchievementByID(id);
        if (ach != null)
        {
            // Progress is added only while locked; the call that reaches the target raises
            // OnUnlock and pays RewardedXP.
            if (!ach.Unlocked)
            {
                ach.AddProgress(count);
                if (ach.Unlocked)
                {
                    OnUnlock(ach);
                    // RewardedXP is read after unlocking, using the current level.
                    AddXP(ach.RewardedXP);
                    if (Facebook.Unity.FB.IsInitialized)
                    {
                        Facebook.Unity.FB.LogAppEvent("AchievementObtained: " + ach.name + "[" + ach.id + "]");
                    }
                }
            }
        }
        else
        {
            Debug.Log("Achievement with given id not found.");
        }
    }

    public static void RemoveGold(int count)
    {
        // When gold is short nothing changes, and the caller gets no indication.
        if (CurrentGold >= count)
        {
            CurrentGold -= count;
            if (Facebook.Unity.FB.IsInitialized)
            {
                Facebook.Unity.FB.LogAppEvent("fb_mobile_spent_credits" + count.ToString() + " gold.");
            }
        }
    }

    public static void AddGold(int count)
    {        
            CurrentGold += count;         
    }

    public static void AddAchievement()
    {
        achs.Add(new Achievement());
    }
    
    public static void DeleteAchievement(Achievement ach)
    {
        achs.Remove(ach);
    }

    /// <summary>
    /// Replaces the achievement list, then sets PlayerLevels[i] = a*(i+z)^pow + b*i + c, cut to
    /// int; with a=1, pow=2 and the rest 0, level 3 needs 9 XP.
    /// </summary>
    public static void LoadAchievements()
    {
        XmlParse xmla = new XmlParse(achXmlPath);
        achs = xmla.Load<List<Achievement>>();
        XmlParse xmll = new XmlParse(levelsXmlPath);
        levelsInfo = xmll.Load<PlayerLevelsInfo>();
        for (int i = 0; i < PlayerLevels.Length; i++)
        {
            PlayerLevels[i] = (int)(levelsInfo.levelAMod * Mathf.Pow(i + levelsInfo.levelZMod, levelsInfo.levelPow) + levelsInfo.levelBMod * i + levelsInfo.levelCMod);
        }
    }

    /// <summary>
    /// Writes the definitions and level curve back to the same XML paths; PlayerPrefs progress is
    /// not part of this.
    /// </summary>
    public static void Save()
    {
        XmlParse xmla = new XmlParse(achXmlPath);
        xmla.Save<List<Achievement>>(achs);
        XmlParse xmll = new XmlParse(levelsXmlPath);
        xmll.Save<PlayerLevelsInfo>(levelsInfo);
    }



}
