/*
 * Drives a level-up panel: fills in the level and gold reward texts, shows them and the stars
 * opaque, then after two seconds fades all three out over about one second and hides the panel.
 * Only alpha changes; the text colour keeps the RGB read in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LvlText : MonoBehaviour
{
    public GameObject LvlUpPanel;

    public Text lvlText;
    public Text goldGainText;
    public Image stars;
    private float r;
    private float g;
    private float b;
    void Start()
    {
        r = lvlText.color.r;
        g = lvlText.color.g;
        b = lvlText.color.b;
        
    }
    public IEnumerator LvlTextDissaperer()
    {
        yield return new WaitForSeconds(2f);
        float t = 0;
        while (t < 1)
        {
            // Alpha falls linearly with elapsed time, so t of 0.25 gives 0.75.
            float a = 1 - t;

            Dissapear(a);
            
          
            t += Time.deltaTime ;
            yield return new WaitForSeconds(Time.deltaTime);


        }
        LvlUpPanel.SetActive(false);
    }

    void Dissapear(float a)
    {
        goldGainText.color = new Vector4(r, g, b, a);
        lvlText.color = new Vector4(r, g, b, a);
        stars.color = new Vector4(1, 1, 1, a);
    }
    public void Appear()
    {
        goldGainText.color = new Vector4(r, g, b, 1);
        lvlText.color = new Vector4(r, g, b, 1);
        stars.color = new Vector4(1, 1, 1, 1);
        UpdateLvlPanel();
    }
    void UpdateLvlPanel()
    {
        lvlText.text = "Level " + AchievementsManager.CurrentLvl.ToString() + "!";
        // The reward index is GameInfo.currentLvlFixed, not the CurrentLvl shown on the line
        // above.
        goldGainText.text = "You gain " + GameInfo.Instance.goldForLvlUps[GameInfo.currentLvlFixed] + " gold";
        StartCoroutine(LvlTextDissaperer());
    }

   public void OnEnabled()
    {
        UpdateLvlPanel();
        Appear();
        StartCoroutine(LvlTextDissaperer());
    }
}
