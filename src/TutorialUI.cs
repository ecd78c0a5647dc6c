/*
 * Handles buttons in the tutorial scenes and marks the game as played when a tutorial scene
 * starts.
 */
using UnityEngine;

public class TutorialUI : MonoBehaviour
{
    #region mono

    void Start()
    {
        GameStatusManager.current.gamePlayed = true;
    }

    #endregion

    #region UI calls

    public void GoToTutorial2()
    {
        Application.LoadLevel("Tutorial_2");
    }

    public void GoToTutorial3()
    {

        Application.LoadLevel("Tutorial_3");

    }

    public void GoToMainMenu()
    {
        // When both the current and the highest level are 1, it sets Replay status and opens
        // CampaignSelect; otherwise it opens Start.
        if (GameDataManager.current.GetPlayerData().currentPlayingLevel == 1 && GameDataManager.current.GetPlayerData().maxLevelPlayed == 1)
        {

            GameStatusManager.current.SetGameStatus(GameStatus.Replay);
            Application.LoadLevel("CampaignSelect");

        }
        else
        {
            Application.LoadLevel("Start");
        }
    }
    #endregion
}
