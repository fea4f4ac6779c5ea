using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Runs the in-game panels: pause, merchant between levels, game over, the ready-to-fight panel,
/// full version and a transition image. The button handlers change game state through Managers,
/// BattleManager.inBattle and PlayerPrefs. Update shakes the ready panel every shakeTime seconds
/// while it is visible. The game-over skulls are enabled one after another through delayed Invoke
/// calls. Panel texts come from textsData, with #level, #coins and #day replaced by the current
/// values.
/// </summary>
public class PanelManager : MonoBehaviour 
{
    [Header("Sound sprites")]
    public Sprite soundOn;
    public Sprite soundOff;

    [Header("Pause Panel")]
    public GameObject pausePanel;
    public Image soundImg;
    public Image pauseTitleImg;
    public Text resumeText;
    public Text backMenuText;
    public Text restartButton;
    public List<Sprite> pauseImgList;

    [Header ("Merchant Panel")]
    public GameObject merchantPanel;
    public Text levelText;
    public Text merchantPhraseText;
    public Text coinsWonText;
    public Text merchantBtnText;

    [Header ("Game Over Panel")]
    public GameObject gameOverPanel;
    public Button loadGameBtn;
    public Image soundGOImg;
    public Text loadGameText;
    public Text backMenuGOText;
    public List<Animator> skullAnimators;
    public AudioSource skullAudioS;

    [Header("Start Combat Panel")]
    public GameObject startCombatPanel;
    public Text fightBtnText;
    public float shakeTime;
    /// <summary>
    /// Counts down only while the ready panel is active in the hierarchy.
    /// </summary>
    float _shakeTimer;
    Animator _shakeAnim;

    [Header("Full Version Panel")]
    public GameObject fullVersionPanel;
    public Text fullversionText1;
    public Text fullversionText2;
    public Text backFullVersionText;
    public Text getFullVersionText;

    [Header("Transition Img")]
    public GameObject transitionImgObj;

    void Start()
    {
        UpdateTexts();
        UpdateSoundImg();
        UpdatePauseImg();

        _shakeAnim = startCombatPanel.GetComponent<Animator>();
        _shakeTimer = shakeTime;
    }

    void Update ()
    {
        // If shakeTime is zero or negative, the timer starts at or below 0 and the shake never
        // fires.
        if(startCombatPanel.activeInHierarchy && _shakeTimer > 0)
        {
            _shakeTimer -= Time.deltaTime;

            if(_shakeTimer <= 0)
            {
                _shakeAnim.SetTrigger("Shake");
                _shakeTimer = shakeTime;
            }
        }
    }

	public void ShowPausePanel (bool show)
    {
        pausePanel.SetActive(show);    
    }

    public void ShowGameOverPanel ()
    {
        gameOverPanel.SetActive(true);
        ActivateSkullAnimators();
        // Load is clickable only when a saved game exists, and the skull audio follows the sound
        // setting at the moment the panel opens.
        loadGameBtn.interactable = PlayerPrefs.GetInt("GameSaved") == 1;
        skullAudioS.enabled = Managers.soundManager.soundActivated;
    }

    public void ShowMerchantPanel (bool show)
    {
        merchantPanel.SetActive(show);
    }

    public void ShowReadyPanel (bool show)
    {
        // The fight text is refreshed before showing, so its day number matches the current level.
        UpdateFightText();
        startCombatPanel.SetActive(show);
    }

    public void ShowFullVersionPanel (bool show)
    {
        fullVersionPanel.SetActive(show);
    }

    public void PlayTransitionImg ()
    {
        // Starts the image fully opaque, then hands it to HideElement.
        transitionImgObj.GetComponent<GhostElement>().SetAlpha(1);
        transitionImgObj.GetComponent<GhostElement>().HideElement();
    }

    public void PrepareMerchantPanel()
    {
        string levelCompleteText = Managers.dataManager.textsData.GetBattleGUITexts().levelComplete;
        // At level 4, "#level" becomes "4". The "#coins" below takes coinsWon before AddCoinsWon
        // clears it.
        levelCompleteText = levelCompleteText.Replace("#level", Managers.gameManager.currentLevel.ToString());
        levelText.text = levelCompleteText;

        string coinsWonTextString = Managers.dataManager.textsData.GetBattleGUITexts().coinsWon;
        coinsWonTextString = coinsWonTextString.Replace("#coins", Managers.inventoryManager.coinsWon.ToString());
        coinsWonText.text = coinsWonTextString;

        merchantBtnText.text = Managers.dataManager.textsData.GetMenuButtonTexts().continueBtn;
        // Level 1 always gets the first merchant phrase, and later levels get a random one.
        merchantPhraseText.text = Managers.gameManager.currentLevel == 1 ? 
            Managers.dataManager.textsData.GetFirstMerchantPhrase() : Managers.dataManager.textsData.GetRandomMerchantPhrase();
    }

    //Botón de sonido de la bandera
    public void ClickOnSound ()
    {
        FindObjectOfType<SoundManager>().TurnSound();
        FindObjectOfType<SoundManager>().PlayButtonSound();
        UpdateSoundImg();
        PlayerPrefs.SetInt("Sound", FindObjectOfType<SoundManager>().soundActivated ? 1 : 0);
    }

    public void ClickOnLoad ()
    {
        // Unpause and clear the static inBattle flag, because static values outlive the reload.
        // Continue 1 is stored before the current scene is reloaded by name.
        Managers.gameManager.PauseGame(false);
        BattleManager.inBattle = false;
        PlayerPrefs.SetInt("Continue", 1);
        Application.LoadLevel(Application.loadedLevelName);
        Managers.soundManager.PlayButtonSound();
    }

    public void ClickOnGoToMenu ()
    {
        Managers.gameManager.PauseGame(false);
        Managers.soundManager.StopAudioSources();
        Managers.soundManager.PlayButtonSound();
        BattleManager.inBattle = false;
        Managers.sceneManager.GoToMenu();
    }

    public void ClickOnMenu ()
    {
        ShowPausePanel(true);
        Managers.soundManager.PlayButtonSound();
        // The panel is shown before time is paused.
        Managers.gameManager.PauseGame(true);
    }

    public void ClickOnResume ()
    {
        ShowPausePanel(false);

        //Si no hay tutorial o hay tutorial y estás en esa fase que da igual, se tienen que comportar normal
        if(!Managers.tutorialManager.activated || !Managers.tutorialManager.tutorialBox.activeInHierarchy || !Managers.tutorialManager.CurrentStepHasPause())
        {
            Managers.gameManager.PauseGame(false);
            Managers.gameManager.SetGameSpeed(Managers.gameManager.gameSpeed);
        }

        Managers.soundManager.PlayButtonSound();
    }

    public void ClickOnFight ()
    {
        //Startea la batalla
        BattleManager.inBattle = true;

        ShowReadyPanel(false);
        Managers.enemiesManager.StartEnemiesIA();
        Managers.tutorialManager.StartTutorialStep(16);
        Managers.battleManager.CharactersToNull();
        Managers.soundManager.PlayButtonSound();
    }

    //Botón para continuar a la siguiente fase desde el panel del mercader
    public void ClickOnMerchantButton ()
    {
        // Switches to the equipment phase before the merchant panel is hidden.
        Managers.gameManager.ChangeToEquipmentPhase();
        ShowMerchantPanel(false);
        Managers.soundManager.PlayButtonSound();
    }

    public void ClickOnGetFullVersion()
    {
        Application.OpenURL("market://details?id=YOUR_PACKAGE_ID");
        FindObjectOfType<SoundManager>().PlayButtonSound();
    }

    public void UpdateSoundImg ()
    {
        soundImg.sprite = Managers.soundManager.soundActivated ? soundOn : soundOff;
        soundGOImg.sprite = Managers.soundManager.soundActivated ? soundOn : soundOff;
    }

    public void UpdateTexts ()
    {
        ButtonTexts texts = FindObjectOfType<DataManager>().textsData.GetMenuButtonTexts();

        resumeText.text = texts.resume;
        backMenuText.text = texts.backMenu;
        loadGameText.text = texts.loadGame;
        backMenuGOText.text = texts.backMenu;
        restartButton.text = texts.restartGame;

        UpdateFightText();

        backFullVersionText.text = texts.back;
        getFullVersionText.text = texts.getFullVersion;
        fullversionText1.text = FindObjectOfType<DataManager>().textsData.GetOtherTexts().fullVersionPanelText1;
        fullversionText2.text = FindObjectOfType<DataManager>().textsData.GetOtherTexts().fullVersionPanelText2;
    }

    void UpdateFightText ()
    {
        string dayText = Managers.dataManager.textsData.GetMenuButtonTexts().fight;
        dayText = dayText.Replace("#day", Managers.gameManager.currentLevel.ToString());
        fightBtnText.text = dayText;
    }

    public void UpdatePauseImg ()
    {
        // The stored Language value is used directly as the list index, so pauseImgList needs one
        // sprite per language index.
        pauseTitleImg.sprite = pauseImgList[PlayerPrefs.GetInt("Language")];
    }

    public void ActivateSkullAnimators ()
    {
        // Four calls are scheduled at 0, 0.1, 0.2 and 0.3 seconds. Each enables the next disabled
        // animator, so the skulls start in list order 0.1 seconds apart.
        float timeBetweenSkulls = 0;

        for(int i = 0; i < 4; i++)
        {
            Invoke("ActivateSkullAnim", timeBetweenSkulls);
            timeBetweenSkulls += 0.1f;
        }
    }

    void ActivateSkullAnim ()
    {
        // Reads the first four entries, and does nothing once all of them are enabled.
        for(int i = 0; i < 4; i++)
        {
            if(!skullAnimators[i].enabled)
            {
                skullAnimators[i].enabled = true;
                return;
            }
        }
    }

    /// <summary>
    /// This handler and the two below play the button sound, then open an external page.
    /// </summary>
    public void Facebook()
    {
        FindObjectOfType<SoundManager>().PlayButtonSound();
        Application.OpenURL("https://www.facebook.com/examplestudio/");
    }

    public void Twitter()
    {
        FindObjectOfType<SoundManager>().PlayButtonSound();

        Application.OpenURL("https://twitter.com/examplegame");
    }

    public void RateGame()
    {
        FindObjectOfType<SoundManager>().PlayButtonSound();

        Application.OpenURL("market://details?id=YOUR_PACKAGE_ID");
    }
}
