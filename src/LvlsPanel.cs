/*
 * Fills the header texts with experience, gold and two consumable counts at Start; the public
 * method can be rerun to refresh them.
 */
using UnityEngine;
using UnityEngine.UI;

public class LvlsPanel : MonoBehaviour
{
    public Text expText;
    public Text goldText;
    public Text wormsText;
    public Text breadText;
    void Start()
    {
        UpgateLvlsPanelTopHeader();
    }


    void Update()
    {
        
    }
    public void UpgateLvlsPanelTopHeader()
    {
        expText.text = AchievementsManager.CurrentXP.ToString();
        goldText.text = AchievementsManager.CurrentGold.ToString();
        // Consumable slot 0 shows as worms, slot 1 as bread.
        wormsText.text = GameInfo.charConsumables[0].ToString();
        breadText.text = GameInfo.charConsumables[1].ToString();
    }
}
