/*
 * Button handler that loads the scene named "1_MainScreen".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Translation;


public class MSE_GameScreenController : MonoBehaviour {

    public void Back_OnClick() {
        SceneManager.LoadScene("1_MainScreen");
    }

}
