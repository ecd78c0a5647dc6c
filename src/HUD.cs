/*
 * Drives the in-game heads-up display for one level. At Start it fills labels from GameDataManager
 * and GameController. Each frame it counts down the level time while the game runs, and it
 * switches to a lose or win panel when GameStatusManager reports the matching status. The pause,
 * resume, replay and home handlers all treat Time.timeScale 1 as running and 0 as paused, and
 * every path that leaves the scene sets it back to 1 first. Outside callers use the count setters
 * to refresh labels, and the music buttons mirror the shared gameBackgroundMusicOn flag.
 */
using System.Collections;
using UnityEngine;

public class HUD : MonoBehaviour
{
    public GameObject gameLoosePanel;
    public GameObject gameWinPanel;
    public GameObject gamePausePanel;
    public GameObject[] hudElements;
    public UILabel lblZonsterMisses;
    public UILabel lblCatTreatCount;
    public UILabel lblZonsterCount;
    public UILabel lblLevelTime;
    /// <summary>
    /// Real-time moment, taken from Time.realtimeSinceStartup, at which the end-of-level panel
    /// gives way to the statistics scene. It is set once, when a panel opens.
    /// </summary>
    float panelShowCounter;
    /// <summary>
    /// Both panel methods set this, so the lose/win branch in Update runs only once; it then gates
    /// the scene change.
    /// </summary>
    bool transitPanelShown;
    private const float zonsterStackCountCheckTime = 2f;
    private float zonsterStackCountTimer;
    private float levelCompleteTime;
    /// <summary>
    /// True while the countdown is above zero; once false, the label counts overtime upward
    /// instead.
    /// </summary>
    private bool stillTimeToFinish;
    public UIImageButton btnPause;
    public GameSoundManager soundManager;
    /// <summary>
    /// Seconds spent past the time limit, advanced only while the game is running.
    /// </summary>
    private float afterGiveTimeCounter;
    public UILabel lblLevelNumber;
    /// <summary>
    /// Zonster target read from the level data and shown as the denominator of the zonster count
    /// label.
    /// </summary>
    private int zonsterCountForAchievement;
    public GameObject touchManager;
    public GameObject btnStartBackMusic;
    public GameObject btnStopBackMusic;
    Animation zonsterMissAnimation;
    public GameObject panelStarInformation;
    public UILabel lblAchievement2;
    public UILabel lblAchievement3;
    public GameObject lblTakeABreak;
    /// <summary>
    /// Becomes true on the first pause or once StarsShown runs; until then ShowTakingBreakMessage
    /// does nothing.
    /// </summary>
    bool bFirstTimeStarInformationShown;

    void Awake()
    {
        // The animation is cached from the label assigned in the inspector and reused by
        // SetZonsterMissesCount.
        zonsterMissAnimation = lblZonsterMisses.GetComponent<Animation>();
    }

    // Use this for initialization
    void Start()
    {
        GetStarAchievementData();
        NGUITools.SetActive(gameLoosePanel, false);
        NGUITools.SetActive(gameWinPanel, false);
        NGUITools.SetActive(gamePausePanel, false);
        NGUITools.SetActive(btnStartBackMusic, false);
        NGUITools.SetActive(lblTakeABreak, false);

        zonsterCountForAchievement = GameDataManager.current.GetLevelData(GameDataManager.current.CurrentGameLevel()).levelCompleteZonsterCount;
        lblZonsterCount.text = "0/" + zonsterCountForAchievement;

        lblZonsterMisses.text = string.Empty + GameController.current.GetNumberOfMissesForLevel();
        lblCatTreatCount.text = string.Empty + GameController.current.CurrentCatTreats();

        // Converted to seconds; ShowLevelTime subtracts the elapsed level duration from it.
        levelCompleteTime = GameDataManager.current.LevelCompleteTimeForAchievement() * 60f;
        stillTimeToFinish = true;
        afterGiveTimeCounter = 0;

        int currentLevel = GameDataManager.current.CurrentGameLevel();
        // Levels 10, 20 and 35 are tested before the max level, so they keep the rush label even
        // if one of them is the last level.
        if(currentLevel == 10 || currentLevel == 20 || currentLevel == 35)
            lblLevelNumber.text = "SPIDER RUSH!!!";
        else if(currentLevel == GameDataManager.current.GetMaxLevels())
            lblLevelNumber.text = "FINAL FLOOR!";
        else
            lblLevelNumber.text = "Floor\n" + GameDataManager.current.CurrentGameLevel();
        lblLevelNumber.GetComponent<Animation>().Play();

        // Brings the music and its two buttons in line with the stored setting.
        ToggleBackgroundMusic();
    }

    void ShowLevelTime()
    {
        // Worked case: a 120 s limit with 45.5 s elapsed leaves 74.5 s, which gives minutes 1 and
        // seconds 14, shown as 1:14.
        float remainingtime = levelCompleteTime - GameController.current.CurrentLevelDuration();
        if(stillTimeToFinish)
        {
            if(remainingtime > 0)
            {
                int minutes = Mathf.FloorToInt(remainingtime / 60f);
                int seconds = Mathf.FloorToInt(remainingtime - (minutes * 60));
                string timeString = string.Format("{0:0}:{1:00}", minutes, seconds);
                lblLevelTime.text = timeString;
            }
            else
            {
                // Runs once, because flipping the flag sends later frames to the overtime branch;
                // the label therefore turns red and animates a single time.
                stillTimeToFinish = false;
                lblLevelTime.text = "0:00";
                lblLevelTime.color = new Color(1f, 0f, 0f, 1f);
                lblLevelTime.GetComponent<Animation>().Play();
            }
        }
        else
        {
            // Time.deltaTime stops at timeScale 0, so paused time is not counted; 65 s over shows
            // as -1:05.
            afterGiveTimeCounter += Time.deltaTime;
            int minutes = Mathf.FloorToInt(afterGiveTimeCounter / 60f);
            int seconds = Mathf.FloorToInt(afterGiveTimeCounter - (minutes * 60));
            string timeString = "-" + string.Format("{0:0}:{1:00}", minutes, seconds);
            lblLevelTime.text = timeString;
        }
    }

    void Update()
    {
        if(GameStatusManager.current.IsGameRunning())
            ShowLevelTime();

        if(GameStatusManager.current.GameNotStarted())
            GameController.current.touchActive = false;

        // transitPanelShown is set inside the show methods, so this fires on the first frame with
        // an end status and never again in this scene.
        if(GameStatusManager.current.GetGameStatus() == GameStatus.Loose && !transitPanelShown)
        {
            GameController.current.touchActive = false;
            // Real time is used because timeScale is set to 0 next, which freezes scaled time. The
            // panel stays for 3 real seconds while the music fades over the same span.
            panelShowCounter = Time.realtimeSinceStartup + 3f;
            Time.timeScale = 0;
            ShowGameLoosePanel();
            soundManager.ReduceVolumeToGoToStatisticsScene(3f);
        }
        else if(GameStatusManager.current.GetGameStatus() == GameStatus.GameOver && !transitPanelShown)
        {
            GameController.current.touchActive = false;
            panelShowCounter = Time.realtimeSinceStartup + 3f;
            Time.timeScale = 0;
            ShowGameWonPanel();
            soundManager.ReduceVolumeToGoToStatisticsScene(3f);
        }

        // timeScale goes back to 1 before the load because it is global and would otherwise stay 0
        // in the statistics scene.
        if(transitPanelShown && panelShowCounter < Time.realtimeSinceStartup)
        {
            Time.timeScale = 1;
            Application.LoadLevel("GameStatistics");
        }
    }

    void ShowGameLoosePanel()
    {
        soundManager.PlayLevelLostSound();
        NGUITools.SetActive(gameLoosePanel, true);
        NGUITools.SetActive(btnPause.gameObject, false);
        NGUITools.SetActive(lblLevelNumber.gameObject, false);
        NGUITools.SetActive(panelStarInformation, false);
        transitPanelShown = true;

        GameController.current.GamePaused();
    }

    void ShowGameWonPanel()
    {
        soundManager.PlayGameWonSound();
        NGUITools.SetActive(gameWinPanel, true);
        NGUITools.SetActive(btnPause.gameObject, false);
        NGUITools.SetActive(lblLevelNumber.gameObject, false);
        NGUITools.SetActive(panelStarInformation, false);
        transitPanelShown = true;

        GameController.current.GamePaused();
    }

    public void ShowTakingBreakMessage()
    {
        // Only acts after the star information has been seen or the game has been paused once;
        // HideTakingBreakMessage has no such check.
        if(bFirstTimeStarInformationShown)
        {
            NGUITools.SetActive(lblLevelTime.gameObject, false);
            NGUITools.SetActive(lblTakeABreak, true);
        }
    }

    public void HideTakingBreakMessage()
    {
        NGUITools.SetActive(lblLevelTime.gameObject, true);
        NGUITools.SetActive(lblTakeABreak, false);
    }

    public void SetZonsterMissesCount(int count, bool animate)
    {
        // The label is looked up by object name on every call, but the animation still comes from
        // the one cached in Awake.
        lblZonsterMisses = GameObject.Find("lblZonsterMisses").GetComponent<UILabel>();
        lblZonsterMisses.text = string.Empty + count;
        // The isPlaying check keeps a miss that arrives mid-animation from calling Play again.
        if(animate && !zonsterMissAnimation.isPlaying)
            zonsterMissAnimation.Play();
    }

    public void SetCatTreatCount(int count)
    {
        lblCatTreatCount = GameObject.Find("lblCatTreatCount").GetComponent<UILabel>();
        lblCatTreatCount.text = string.Empty + count;
    }

    public void SetZonsterCount(int count)
    {
        lblZonsterCount = GameObject.Find("lblZonsterCount").GetComponent<UILabel>();
        // Shows progress against the level target, for example 7 of 25 as 7/25.
        lblZonsterCount.text = string.Empty + count + "/" + zonsterCountForAchievement;
    }

    public void ToggleGamePause()
    {
        // Only pauses: a second call while paused does nothing, and resuming goes through
        // RestartGame.
        if(Time.timeScale == 1)
        {
            bFirstTimeStarInformationShown = true;
            GameController.current.touchActive = false;
            Time.timeScale = 0;
            ToggleHudElements(false);
            NGUITools.SetActive(gamePausePanel, true);
            soundManager.PauseBackgroundMusic();
            NGUITools.SetActive(lblLevelNumber.gameObject, false);
            NGUITools.SetActive(panelStarInformation, false);

            // RequireReceiver makes Unity log an error if no component on touchManager handles
            // ClearTrackersForPause.
            touchManager.SendMessage("ClearTrackersForPause", SendMessageOptions.RequireReceiver);
            GameController.current.GamePaused();
        }
    }

    public void ReplayLevel()
    {
        // Pausing leaves timeScale at 0, which would otherwise carry into the reloaded scene.
        if(Time.timeScale == 0) Time.timeScale = 1;
        GameController.current.SaveCatTreatsBeforeGoingToHomeFromGame();
        GameStatusManager.current.SetGameStatus(GameStatus.Replay);
        Application.LoadLevel("Game");
    }

    public void RestartGame()
    {
        // Resumes only from the paused state. Trackers are cleared first, and touch is re-enabled
        // and timeScale restored last.
        if(Time.timeScale == 0)
        {
            ToggleHudElements(true);
            NGUITools.SetActive(gamePausePanel, false);
            soundManager.RestartBackgroundMusic();
            GameController.current.GameResumed();

            touchManager.SendMessage("ClearTrackersForPause", SendMessageOptions.RequireReceiver);
            GameController.current.touchActive = true;
            Time.timeScale = 1;
        }
    }

    public void GoHome()
    {
        if(Time.timeScale == 0) Time.timeScale = 1;
        GameController.current.SaveCatTreatsBeforeGoingToHomeFromGame();
        GameStatusManager.current.SetGameStatus(GameStatus.NotStarted);
        Application.LoadLevel("Start");
    }

    public void ToggleHudElements(bool status)
    {
        for(int i = 0; i < hudElements.Length; i++)
        {
            NGUITools.SetActive(hudElements[i], status);
        }
    }

    private void ToggleBackgroundMusic()
    {
        // When music is on it is left playing as it is; only the off case stops the sound.
        if(GameStatusManager.current.gameBackgroundMusicOn)
        {
            NGUITools.SetActive(btnStopBackMusic, true);
            NGUITools.SetActive(btnStartBackMusic, false);
        }
        else
        {
            soundManager.StopBackgroundMusic();
            NGUITools.SetActive(btnStopBackMusic, false);
            NGUITools.SetActive(btnStartBackMusic, true);
        }
    }

    public void btnStartBackMusic_Click()
    {
        GameStatusManager.current.gameBackgroundMusicOn = true;
        soundManager.StartBackgroundMuisc();
        NGUITools.SetActive(btnStopBackMusic, true);
        NGUITools.SetActive(btnStartBackMusic, false);
    }

    public void btnStopBackMusic_Click()
    {
        GameStatusManager.current.gameBackgroundMusicOn = false;
        soundManager.StopBackgroundMusic();
        NGUITools.SetActive(btnStopBackMusic, false);
        NGUITools.SetActive(btnStartBackMusic, true);
    }

    public void StarsShown()
    {
        // The coroutine is started by name, so this string must match the method name below.
        StartCoroutine("WaitForStarMenuRemove");
        bFirstTimeStarInformationShown = true;
    }

    public IEnumerator WaitForStarMenuRemove()
    {
        // WaitForSeconds uses scaled time, so the wait stretches across a pause.
        yield return new WaitForSeconds(1.5f);
        SpringPosition sp = panelStarInformation.GetComponent<SpringPosition>();
        // Sends the star panel 400 units higher than where it sits now. Clearing callWhenFinished
        // keeps the spring from sending a message when it arrives.
        sp.target = new Vector3(sp.gameObject.transform.position.x, sp.gameObject.transform.position.y + 400f, sp.gameObject.transform.position.z);
        sp.callWhenFinished = string.Empty;
        sp.enabled = true;
    }

    void GetStarAchievementData()
    {
        LevelData ld = GameDataManager.current.GetLevelData(GameDataManager.current.CurrentGameLevel());
        lblAchievement2.text = "Collect " + ld.levelCompleteZonsterCount + " Zonsters";

        // levelCompleteTime is in minutes with a fraction: 2.5 gives minutes 2 and seconds 150 -
        // 120 = 30, shown as 2:30.
        int minutes = Mathf.FloorToInt(ld.levelCompleteTime);
        int seconds = Mathf.FloorToInt((ld.levelCompleteTime * 60f) - (minutes * 60));
        lblAchievement3.text = "Collect " + ld.numberOfZonstersCaughtWithinTime + " Zonsters in " + string.Format("{0:0}:{1:00}", minutes, seconds);
    }
}
