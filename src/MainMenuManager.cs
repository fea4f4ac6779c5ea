/*
 * Runs the main menu: the start, continue, documents, credits, sound, language and quit buttons,
 * the ask panel, the lite-version box and a random skull-laugh animation. Game-start choices reach
 * the game scene through the PlayerPrefs keys Continue and SkipTutorial, which are written just
 * before SceneManager.StartGame. The keys Tutorial completed, GameSaved and DocumentsSaved are
 * read to decide whether to ask about the tutorial and which buttons are enabled. Texts come from
 * DataManager's textsData and are refreshed after the Language key changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour 
{
    public Button continueButton;
    public Button documentsButton;

    [Header("Sound Button")]
    public Image buttonImg;
    public Sprite soundOn;
    public Sprite soundOff;

    [Header ("Menu Texts")]
    public Text continueText;
    public Text startText;
    public Text documentsText;
    public Text creditsText;
    public Text fullVersionText;

    [Header("Ask Panel")]
    public GameObject questionPanel;
    public Text questionText;
    public Text yesText;
    public Text noText;
    public Text backAskText;

    [Header("Full Version Panel")]
    public GameObject fullVersionBox;
    public GameObject fullVersionPanel;
    public Text fullversionText1;
    public Text fullversionText2;
    public Text backFullVersionText;
    public Text getFullVersionText;

    [Header ("Skull Animators")]
    public Animator leftSkullAnimator;
    public Animator rightSkullAnimator;
    /// <summary>
    /// Seconds left until the skulls laugh again.
    /// </summary>
    float _laughTimer = 0;

    void Awake ()
    {
        // Set in Awake, so the box is shown or hidden from the static GameManager.isLite before
        // the first frame.
        ShowFullVersionBox(GameManager.isLite);
    }

    void Start ()
    {
        UpdateButtonsState();

        UpdateSoundImg();
        UpdateTexts();

        Managers.soundManager.PlayMusic(SoundManager.MusicEnum.MenuMusic);
        // Random.Range with int arguments excludes the maximum, so each delay is a whole number of
        // seconds from 5 to 9.
        _laughTimer = Random.Range(5, 10);
    }

    void Update()
    {
        _laughTimer -= Time.deltaTime;

        // Both skulls and the laugh sound fire together, then a new delay is drawn.
        if(_laughTimer <= 0)
        {
            leftSkullAnimator.SetTrigger("Laugh");
            rightSkullAnimator.SetTrigger("Laugh");
            Managers.soundManager.PlayClip(SoundManager.SoundEnum.SkullLaugh);
            _laughTimer = Random.Range(5, 10);
        }
    }

    public void ShowQuestionPanel(bool show)
    {
        questionPanel.SetActive(show);
    }

    public void ShowFullVersionBox(bool show)
    {
        fullVersionBox.SetActive(show);
    }

    public void ShowFullVersionPanel(bool show)
    {
        fullVersionPanel.SetActive(show);
    }

    public void ClickOnStart()
    {
        //Si quiere empezar una partida nueva y ya estaba el tutorial acptado, ask si desea el tutorial de nuevo
        if (PlayerPrefs.GetInt("Tutorial completed") == 1 )
        {
            ShowQuestionPanel(true);
            FindObjectOfType<SoundManager>().PlayButtonSound();
        }

        //Si no salta el tut
        else
        {
            // Continue 0 and SkipTutorial 0 are written before the load so the game scene can read
            // them.
            PlayerPrefs.SetInt("Continue", 0);
            PlayerPrefs.SetInt("SkipTutorial", 0);
            FindObjectOfType<SceneManager>().StartGame();
            FindObjectOfType<SoundManager>().PlayButtonSound();
        }
    }

    public void ClickOnContinue()
    {
        // Continue is always 1. SkipTutorial is set only when the tutorial was completed,
        // otherwise it keeps whatever value was stored earlier.
        PlayerPrefs.SetInt("Continue", 1);

        if (PlayerPrefs.GetInt("Tutorial completed") ==  1)
        {
            PlayerPrefs.SetInt("SkipTutorial", 1);
        }

        FindObjectOfType<SceneManager>().StartGame();
        FindObjectOfType<SoundManager>().PlayButtonSound();
    }

    public void ClickOnDocuments()
    {
        Managers.documentsManager.ShowDocumentsPanel(true);
        // The documents panel opens on document index 0.
        Managers.documentsManager.WriteDocument(0);
        Managers.soundManager.PlayButtonSound();
    }

    public void ClickOnCredits()
    {
        Managers.documentsManager.ShowDocumentsPanel(true);
        Managers.documentsManager.WriteCredits();
        Managers.soundManager.PlayButtonSound();
    }

    public void ClickOnSound()
    {
        // The state is toggled first, then the image and the stored Sound key (1 or 0) follow the
        // new state.
        FindObjectOfType<SoundManager>().TurnSound();
        FindObjectOfType<SoundManager>().PlayButtonSound();
        UpdateSoundImg();
        PlayerPrefs.SetInt("Sound", FindObjectOfType<SoundManager>().soundActivated ? 1 : 0);
    }

    public void ClickOnLanguage(int n)
    {
        // The language index is stored first, because both text refreshes below read from
        // textsData after it changes.
        PlayerPrefs.SetInt("Language", n);
        UpdateTexts();
        FindObjectOfType<DocumentsManager>().UpdateTexts();
        FindObjectOfType<SoundManager>().PlayButtonSound();
    }

    public void ClickOnQuit()
    {
        Managers.sceneManager.QuitGame();
        Managers.soundManager.PlayButtonSound();
    }

    /// <summary>
    /// Yes and No differ only in SkipTutorial: Yes keeps the tutorial (0), No skips it (1).
    /// </summary>
    public void ClickOnYes()
    {
        PlayerPrefs.SetInt("Continue", 0);
        PlayerPrefs.SetInt("SkipTutorial", 0);
        FindObjectOfType<SceneManager>().StartGame();
        FindObjectOfType<SoundManager>().PlayButtonSound();
    }

    public void ClickOnNo()
    {
        PlayerPrefs.SetInt("Continue", 0);
        PlayerPrefs.SetInt("SkipTutorial", 1);
        FindObjectOfType<SceneManager>().StartGame();
        FindObjectOfType<SoundManager>().PlayButtonSound();
    }

    /// <summary>
    /// Cancel only hides the ask panel and starts nothing.
    /// </summary>
    public void ClickOnCancel()
    {
        ShowQuestionPanel(false);
        FindObjectOfType<SoundManager>().PlayButtonSound();
    }

    public void ClickOnFullVersion()
    {
        ShowFullVersionPanel(true);
        FindObjectOfType<SoundManager>().PlayButtonSound();
    }

    public void ClickOnBackFromFullVersion()
    {
        ShowFullVersionPanel(false);
        FindObjectOfType<SoundManager>().PlayButtonSound();
    }

    public void ClickOnGetFullVersion()
    {
        Application.OpenURL("market://details?id=YOUR_PACKAGE_ID");
        FindObjectOfType<SoundManager>().PlayButtonSound();
    }

    void UpdateButtonsState()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so both buttons stay disabled until
        // those keys are saved as 1.
        continueButton.interactable = (PlayerPrefs.GetInt("GameSaved") == 1 );
        documentsButton.interactable = (PlayerPrefs.GetInt("DocumentsSaved") == 1);
    }

    void UpdateSoundImg()
    {
        buttonImg.sprite = FindObjectOfType<SoundManager>().soundActivated ? soundOn : soundOff;
    }

    void UpdateTexts()
    {
        ButtonTexts bT = FindObjectOfType<DataManager>().textsData.GetMenuButtonTexts();

        continueText.text = bT.continueGame;
        startText.text = bT.startGame;
        documentsText.text = bT.documents;
        creditsText.text = bT.credits;

        yesText.text = bT.yes;
        noText.text = bT.no;
        backAskText.text = bT.back;
        // Both ask texts are joined with a blank line between them.
        questionText.text = FindObjectOfType<DataManager>().textsData.GetOtherTexts().askNewGameText + "\n\n" + FindObjectOfType<DataManager>().textsData.GetOtherTexts().askTutorialText;

        // Colour tags are converted only for this text, not for the panel texts below.
        fullVersionText.text = ReplaceColors(FindObjectOfType<DataManager>().textsData.GetOtherTexts().fullVersionText1 + "\n\n" +FindObjectOfType<DataManager>().textsData.GetOtherTexts().fullVersionText2);
        backFullVersionText.text = bT.back;
        getFullVersionText.text = bT.getFullVersion;
        fullversionText1.text = FindObjectOfType<DataManager>().textsData.GetOtherTexts().fullVersionPanelText1;
        fullversionText2.text = FindObjectOfType<DataManager>().textsData.GetOtherTexts().fullVersionPanelText2;

        // Also switches the loading screen's texts to the current language.
        FindObjectOfType<LoadingScreen>().changeLoadingLanguage();
    }

    /// <summary>
    /// Turns custom colour markers into Unity rich-text tags. For example, "c_red[Lite]c_end"
    /// becomes "&lt;color=#" plus the red colour's hex, then "&gt;Lite&lt;/color&gt;". Both colours
    /// share the one closing marker.
    /// </summary>
    string ReplaceColors (string text)
    {
        text = text.Replace("c_red[", "<color=#" + ColorDatabase.RGBToHex(DataBases.colorDatabase.red) + ">");
        text = text.Replace("c_blue[", "<color=#" + ColorDatabase.RGBToHex(DataBases.colorDatabase.blue) + ">");
        text = text.Replace("]c_end", "</color>");

        return text;
    }

    /// <summary>
    /// This handler and the two below play the button sound, then open an external page.
    /// </summary>
    public void Facebook ()
    {
        FindObjectOfType<SoundManager>().PlayButtonSound();
        Application.OpenURL("https://www.facebook.com/examplestudio/");
    }

    public void Twitter ()
    {
        FindObjectOfType<SoundManager>().PlayButtonSound();

        Application.OpenURL("https://twitter.com/examplegame");
    }

    public void RateGame ()
    {
        FindObjectOfType<SoundManager>().PlayButtonSound();

        Application.OpenURL("market://details?id=YOUR_PACKAGE_ID");
    }
}
