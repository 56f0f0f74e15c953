/*
 * Each frame, rounds the game manager's time to one decimal and shows it with an "s" suffix, so
 * 12.34 shows as 12.3s.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class LevelTimer : MonoBehaviour {
    public string text;
    private void Awake()
    {
        text = GetComponent<Text>().text;
    }
    void Start()
    {
      
    }
 
    void Update ()
    {
        text = System.Math.Round(GameManager.Instance.gameTime,1).ToString() ;
        GetComponent<Text>().text = text + "s";
    }
}
