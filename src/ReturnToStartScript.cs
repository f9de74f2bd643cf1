/*
 * Button handlers that report an in-game analytics event and then load a scene by build index.
 * Return loads index 0, and Retry loads index 1, first showing an interstitial unless ads are
 * disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReturnToStartScript : MonoBehaviour
{
    public void Return()
    {

        Debug.Log("ReturnToStartScript");

        Dictionary<string, object> Param = new Dictionary<string, object>();
        Param.Add("GameScreen", "ReturnToStart");
        AppMetrica.Instance.ReportEvent("InGame", Param);

        SceneManager.LoadScene(0);
    }
    public void Retry()
    {
        bool ShowBanner = true;
        // Interstitials are skipped only when the Disable_Ads flag, which a DisableAds purchase
        // sets, equals 1.
        if (PlayerPrefs.HasKey("Disable_Ads") && PlayerPrefs.GetInt("Disable_Ads") == 1)
        {
            ShowBanner = false;
        }
        if (ShowBanner)
        {
            ADS.ADSMain.ShowInterstitial();
        }

        Dictionary<string, object> Param = new Dictionary<string, object>();
        Param.Add("GameScreen", "Retry");
        AppMetrica.Instance.ReportEvent("InGame", Param);

        SceneManager.LoadScene(1);
    }
}
