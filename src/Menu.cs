/*
 * Drives the main menu: reads the saved diamond count, shows lock overlays on ball and level
 * buttons, spends diamonds to unlock balls and loads the clicked level. Unlock flags live in
 * PlayerPrefs as the string "1", and the static activeBall carries the chosen ball index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour {

    public static int activeBall;

    public Text diamondScoreTxt;

    public Button[] balls;
    public Button[] lvls;

    public GameObject menuPanel;
    public GameObject levelSelectionPanel;

    int numDiamond;

    private void Start()
    {
        numDiamond = PlayerPrefs.GetInt("DiamondScore");
        diamondScoreTxt.text = "" + numDiamond;
        DisablingBallButtons();
    }

    public void BackToMenu() {

        menuPanel.SetActive(true);
        levelSelectionPanel.SetActive(false);

        // Reruns Start to reload the diamond count and refresh the ball overlays.
        Start();

    }

    public void ToLevelSelection() {

        menuPanel.SetActive(false);
        levelSelectionPanel.SetActive(true);

        DisablingLevelButtons();

    }

    #region Ballstage

    public void BallSelection() {

        // The clicked button's name must be an integer and is one-based, so button "3" maps to
        // ball index 2.
        int currentBall = int.Parse(EventSystem.current.currentSelectedGameObject.name);

        // Spends 5 diamonds on a locked ball only when the count is a positive multiple of 5, e.g. 10 becomes 5.
        if ( (numDiamond % 5) == 0 && numDiamond > 0 && PlayerPrefs.GetString("BallUnlock " + (currentBall - 1)) != "1" ) {
            activeBall = currentBall - 1;
            numDiamond -= 5;
            PlayerPrefs.SetInt("DiamondScore", numDiamond);
            PlayerPrefs.SetString("BallUnlock " + activeBall, "1");
            diamondScoreTxt.text = "" + numDiamond;
            balls[activeBall].transform.GetChild(0).gameObject.SetActive(false);
        }

        // Also selects a ball just bought above, since its flag is now set.
        if (PlayerPrefs.GetString("BallUnlock " + (currentBall - 1)) == "1") {
            activeBall = currentBall - 1;
        }


    }

    void DisablingBallButtons() {

        // Ball 0 is marked unlocked on every refresh, so at least one ball is selectable.
        PlayerPrefs.SetString("BallUnlock 0", "1");

        for (int i = 0; i < balls.Length; i++) {

            if (PlayerPrefs.GetString("BallUnlock " + (i)) == "1") {

                // Child 0 of each ball button is its lock overlay.
                balls[i].transform.GetChild(0).gameObject.SetActive(false);

            }

            else {

                balls[i].transform.GetChild(0).gameObject.SetActive(true);

            }

        }

    }

    #endregion

    #region Level Stage

    public void SelectedLevel() {
        // Button names double as the scene names passed to LoadScene.
        string str = EventSystem.current.currentSelectedGameObject.name;
        SceneManager.LoadScene(str);
    }

    void DisablingLevelButtons()
    {

        PlayerPrefs.SetString("0", "1");

        for (int i = 0; i < lvls.Length; i++)
        {

            // Level flags use the bare index as key, with level 0 forced unlocked above; child 1
            // is the lock overlay, and disabling the Button blocks clicks.
            if (PlayerPrefs.GetString("" + i) == "1")
            {
                lvls[i].enabled = true;
                lvls[i].transform.GetChild(1).gameObject.SetActive(false);
            }

            else
            {
                lvls[i].enabled = false;
                lvls[i].transform.GetChild(1).gameObject.SetActive(true);
            }
        }

    }

    #endregion


}
