/*
 * Describes one achievement as XML-serializable data, with its progress, level and reward-claimed
 * state kept in PlayerPrefs under keys built from its id. Unlocked compares stored progress
 * against MaxProgress. For a repeated achievement that target comes from the current level: the
 * achLevels table in MANUAL mode, or MathUtils.QuadFunc with the per-field modifiers otherwise.
 * NextLevel advances only the stored level, so the target and rewards change while progress is
 * kept.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class Achievement
{
    /// <summary>
    /// The id is part of every PlayerPrefs key, so achievements sharing an id also share progress,
    /// level and reward state.
    /// </summary>
    public string id = "id";
    public string name = "name";
    public string description = "description";

    /// <summary>
    /// These fixed target and reward values apply only while repeated is false; repeated
    /// achievements use nextProgress, nextXP and nextGold instead.
    /// </summary>
    public int maxProgress = 1;
    public int rewardedXP;
    public int rewardedGold;
    public bool repeated;

    /// <summary>
    /// XmlEnum sets the text that stands for each value in the XML file.
    /// </summary>
    public enum CalculatingMethod
    {
        [XmlEnum("MANUAL")]
        MANUAL,
        [XmlEnum("FUNCTION")]
        FUNCTION
    }

    public CalculatingMethod calculatingMethod;
    /// <summary>
    /// In MANUAL mode the entry at index currentLevel gives the target and rewards of that level.
    /// </summary>
    public List<AchievementLevel> achLevels = new List<AchievementLevel>(1);

    #region Func Calc
    /// <summary>
    /// FUNCTION-mode coefficients, passed to MathUtils.QuadFunc together with currentLevel + 1;
    /// progress, gold and XP each have their own set.
    /// </summary>
    public int progressAMod = 1;
    public int progressBMod;
    public int progressCMod;
    public int progressZMod;
    public int progressPow = 2;

    public int goldAMod = 1;
    public int goldBMod;
    public int goldCMod;
    public int goldZMod;
    public int goldPow = 2;

    public int xpAMod = 1;
    public int xpBMod;
    public int xpCMod;
    public int xpZMod;
    public int xpPow = 2;
    #endregion

	public string Description
    {
        get
        {
            return FormattedDescription(description);
        }
    }
    /// <summary>
    /// XmlIgnore keeps this saved state out of the XML definitions; a missing key reads as 0.
    /// </summary>
    [XmlIgnore]
    public int CurrentProgress
    {
        get
        { 
            return PlayerPrefs.GetInt("AchProgress_" + id, 0); 
        }

        private set { 
            PlayerPrefs.SetInt("AchProgress_" + id, value); 
        }
    }

    /// <summary>
    /// Stored as 1 or 0; any nonzero value reads as true.
    /// </summary>
    [XmlIgnore]
    public bool rewardReceived
    {
        get
        { 
            return (PlayerPrefs.GetInt("AchReward_" + id, 0) == 0) ? false : true; 
        }

        set {
            PlayerPrefs.SetInt("AchReward_" + id, value ? 1 : 0);
        }
    }

    /// <summary>
    /// For a repeated MANUAL achievement whose level has run past achLevels, nextProgress is 0, so
    /// Unlocked is true for any progress of 0 or more.
    /// </summary>
    [XmlIgnore]
    public int MaxProgress
    {
        get 
        { 
            return repeated ? nextProgress : maxProgress; 
        }
    }

    public int RewardedXP
    {
        get { return repeated ? nextXP : rewardedXP; }
    }

    public int RewardedGold
    {
        get { return repeated ? nextGold : rewardedGold; }
    }

    public bool Unlocked
    {
        get 
        { 
            return CurrentProgress >= MaxProgress; 
        }
    }

    #region Methods
    /// <summary>
    /// Adds without a lock check; AchievementsManager.AddProgress makes that check and raises the
    /// unlock event.
    /// </summary>
    public void AddProgress(int count)
    {
        CurrentProgress += count;
    }

    /// <summary>
    /// Progress is not reset, so the achievement locks again only if the next level's target is
    /// larger than the stored progress.
    /// </summary>
    public void NextLevel()
    {
        currentLevel++;
    }
    #endregion

    #region Levels
    [XmlIgnore]
    public int currentLevel
    {
        get
        {
            return PlayerPrefs.GetInt("AchLevel_" + id, 0);
        }
        private set
        {
            PlayerPrefs.SetInt("AchLevel_" + id, value);
        }
    }

    [XmlIgnore]
    public int nextProgress
    {
        get
        {
            switch (calculatingMethod)
            {
                case CalculatingMethod.MANUAL:
                    // A level index past the end of the table yields 0.
                    return currentLevel < achLevels.Count ? achLevels[currentLevel].progress : 0;
                default:
                    // The next level, counted from one, is passed, so level 0 is computed as 1.
                    return MathUtils.QuadFunc(progressAMod, progressBMod, progressCMod, currentLevel + 1, progressZMod, progressPow);
            }
        }
    }

    [XmlIgnore]
    public int nextGold
    {
        get
        {
            switch (calculatingMethod)
            {
                case CalculatingMethod.MANUAL:
                    return currentLevel < achLevels.Count ? achLevels[currentLevel].gold : 0;
                default:
                    return MathUtils.QuadFunc(goldAMod, goldBMod, goldCMod, currentLevel + 1, goldZMod, goldPow);
            }
        }
    }

    [XmlIgnore]
    public int nextXP
    {
        get
        {
            switch (calculatingMethod)
            {
                case CalculatingMethod.MANUAL:
                    return currentLevel < achLevels.Count ? achLevels[currentLevel].xp : 0;
                default:
                    return MathUtils.QuadFunc(xpAMod, xpBMod, xpCMod, currentLevel + 1, xpZMod, xpPow);
            }
        }
    }
    #endregion

    /// <summary>
    /// Replace changes every "$progress", so "Catch $progress fish" with MaxProgress 5 becomes
    /// "Catch 5 fish".
    /// </summary>
    string FormattedDescription(string text)
    {
        string NewDescription = text;
        if (text.Contains("$progress"))
        {
            NewDescription = text.Replace("$progress", MaxProgress.ToString());
        }
        return NewDescription;
    }  
}
