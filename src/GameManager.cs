/*
 * Runs one hunting level. Awake loads the level's deer, bullet and time targets from SaveManager's
 * current level, and each FixedUpdate counts the timer down, refreshes the text fields and checks
 * for a win. Other scripts change deer, bullets and gold through the singleton instance. A win or
 * a failure is scheduled with Invoke, shows its panel and requests an interstitial ad, while the
 * button handlers switch panels, pause through Time.timeScale and reload scenes asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : GenericSingletonClass<GameManager>
{
    public GameObject objectivePanel;
    public GameObject gamePlayPanel;
    public GameObject pausePanel;
    public GameObject levelCompletePanel;
    public GameObject levelFailedPanel;
    public GameObject loadingPanel;

    public Text deerText;
    public Text bulletText;
    public Text goldText;
    public Text timeText;
    public Text gameOverReasonText;

    public Text o_bulletText;
    public Text o_DeerText;
    public Text o_TimeText;
    public Text o_yourGoldText;
    public Text o_totalGoldText;

    public Slider sensitivitySlider;

    [HideInInspector]
    public int deer;
    [HideInInspector]
    public int bullets;
    [HideInInspector]
    public int gold;
    private float time;

    private bool isGameOver;
    private bool isGameWin;

    void Awake()
    {

        // InitObjective sets deer to at least 1, so the deer == 0 win check cannot fire before an
        // enemy dies.
        InitObjective();
        sensitivitySlider.value = SaveManager.Instance.state.sensitivity;
        
    }
    void Start()
    {
        HideAllPanels();
        objectivePanel.SetActive(true);
    }

    /// <summary>
    /// FixedUpdate is not called while Time.timeScale is 0, so the pause panel freezes both the
    /// timer and the win check.
    /// </summary>
    void FixedUpdate()
    {
        Timer();
        ShowGUI();
        // deer drops when EnemyHealth.Die runs, and isGameWin makes the completion run once, 2.5
        // seconds of scaled time later.
        if (deer == 0 && !isGameWin)
        {
            isGameWin = true;
            Invoke("LevelComplete", 2.5f);
        }
    }

    private void InitObjective()
    {
        // Level 7 and every index not listed, including 9 and above, get five deer, five bullets
        // and 30 seconds.
        switch (SaveManager.Instance.state.currentLevel)
        {
            case 0:
                deer = 1;
                bullets = 1;
                time = 10;
                break;


            case 1:
                deer = 2;
                bullets = 2;
                time = 10;
                break;


            case 2:
                deer = 3;
                bullets = 3;
                time = 15;
                break;


            case 3:
                deer = 3;
                bullets = 3;
                time = 15;
                break;


            case 4:
                deer = 3;
                bullets = 3;
                time = 20;
                break;
            case 5:
                deer = 4;
                bullets = 4;
                time = 20;
                break;


            case 6:
                deer = 5;
                bullets = 5;
                time = 25;
                break;


            case 7:
                deer = 5;
                bullets = 5;
                time = 30;
                break;


            case 8:
                deer = 5;
                bullets = 5;
                time = 30;
                break;

            case 9:
            default:
                deer = 5;
                bullets = 5;
                time = 30;
                break;
        }

        
    }

    private void Timer()
    {
        // The countdown only runs while the gameplay panel is open, so time spent on the objective
        // panel costs nothing.
        if (gamePlayPanel.activeSelf)
        {
            time -= Time.deltaTime;
            // Both failure checks need deer > 0, so killing the last deer as time or bullets run
            // out counts as a win, and isGameOver stops LevelFail from being scheduled twice.
            if (time <= 0 && !isGameOver && deer > 0)
            {
                isGameOver = true;
                gameOverReasonText.text = "Time's Up";
                Invoke("LevelFail",0.5f);
                // Clamping keeps the displayed time at 0 instead of a negative number.
                time = 0;
            }

            if (bullets <= 0 && !isGameOver && deer > 0)
            {
                isGameOver = true;
                gameOverReasonText.text = "You Shot All Bullets";
                Invoke("LevelFail", 0.5f);
            }
        }

        
    }

    private void ShowGUI()
    {

        //Gameplay GUI UPDATE
        o_TimeText.text = string.Empty + (int)time;
        o_DeerText.text = string.Empty + deer;
        o_bulletText.text = string.Empty + bullets;

        timeText.text = string.Empty + (int)time;
        goldText.text = string.Empty + gold;
        bulletText.text = string.Empty + bullets;
        deerText.text = string.Empty + deer;

    }

    private void HideAllPanels()
    {
        objectivePanel.SetActive(false);
        gamePlayPanel.SetActive(false);
        pausePanel.SetActive(false);
        levelCompletePanel.SetActive(false);
        levelFailedPanel.SetActive(false);
        loadingPanel.SetActive(false);
        
    }

    /// <summary>
    /// The level's gold is added to the saved total, and the next level is unlocked and saved
    /// before the result panel reads that total back.
    /// </summary>
    private void LevelComplete()
    {
        Invoke("ShowAd", 0.3f);

        //player gold save
        //current level save
        SaveManager.Instance.state.gold += gold;
        int level = SaveManager.Instance.state.currentLevel;
        level++;
        //if next level is not Unlocked, unlock it
        if (!SaveManager.Instance.isLevelUnlocked(level))
        {
            SaveManager.Instance.UnlockLevel(level);
        }

        SaveManager.Instance.Save();

        //Level Complete Panel Showing
        o_yourGoldText.text = "Reward: " + gold + "Gold";
        o_totalGoldText.text = "Total Gold: " + SaveManager.Instance.state.gold;
        HideAllPanels();
        levelCompletePanel.SetActive(true);

    }

    private void LevelFail()
    {
        Invoke("ShowAd", 0.3f);

        HideAllPanels();
        levelFailedPanel.SetActive(true);
        
    }

    
    /// <summary>
    /// The loading panel is shown after the load starts, and the loop only waits for completion
    /// without reporting progress.
    /// </summary>
    IEnumerator LoadAsynchronously(string sceneName)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
        HideAllPanels();
        loadingPanel.SetActive(true);

        while (!operation.isDone)
        {
            yield return null;
        }
    }


    private void ShowAd()
    {
        GoogleMobileAdsManager.Instance.ShowInterstitial();
    }
    #region Button Listeners

    public void OnPauseButton()
    {
        HideAllPanels();
        pausePanel.SetActive(true);
        // A zero time scale halts FixedUpdate and pending Invoke calls; because it survives scene
        // loads, every handler that resumes or loads a scene sets it back to 1.
        Time.timeScale = 0;
    }

    public void OnResumeButton()
    {
        Time.timeScale = 1;
        HideAllPanels();
        gamePlayPanel.SetActive(true);
    }
    public void OnRetryButton()
    {
        Time.timeScale = 1;
        StartCoroutine(LoadAsynchronously("Game"));


    }
    public void OnHomeButton()
    {
        Time.timeScale = 1;
        StartCoroutine(LoadAsynchronously("MainMenu"));
    }

    public void OnNextButton()
    {
        Time.timeScale = 1;
        // The incremented level is saved before reloading so that the new scene's InitObjective
        // reads it.
        SaveManager.Instance.state.currentLevel++;
        SaveManager.Instance.Save();
        StartCoroutine(LoadAsynchronously("Game"));
    }

    public void OnBeginButton()
    {
        HideAllPanels();
        gamePlayPanel.SetActive(true);
    }


    public void OnSensitivitySlider(float val)
    {
        // Each slider change triggers a full Save.
        SaveManager.Instance.state.sensitivity = val;
        SaveManager.Instance.Save();
    }
    #endregion
}
