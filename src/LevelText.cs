/*
 * Each frame, writes the zero-based current level plus one into the attached Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelText : MonoBehaviour
{
   
    void Start()
    {
        
    }

    
    void Update()
    {
        GetComponent<Text>().text = (AchievementsManager.CurrentLvl + 1).ToString();
    }
}
