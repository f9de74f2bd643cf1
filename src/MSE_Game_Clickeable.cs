/*
 * Counts clicks on this object and writes the running total into the "Clicks_Counter" Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MSE_Game_Clickeable : MonoBehaviour
{
    private int clicks = 0;

    public void OnMouseDown() {
        clicks++;
        GameObject.Find("Clicks_Counter").GetComponent<Text>().text = clicks.ToString();
    }
    
}
