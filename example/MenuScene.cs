// The "Menu" scene: the main menu's buttons, texts and skulls, the new-game question, the full-version
// box and panel, the loading screen and the documents panel (back and continue page through them).
using UnityEngine;
using UnityEngine.UI;
using static Kit;

public static class MenuScene
{
    public static void Build()
    {
        // BuildCommon makes the camera, managers, databases and sound, and returns the canvas. The
        // databases object is not needed here. The documents manager is kept so that its panel can
        // be built at the end.
        GameObject canvas = Scenes.BuildCommon(out _, out DocumentsManager documents);
        MainMenuManager m = Obj("MainMenuManager").AddComponent<MainMenuManager>();
        LoadingScreen loading = Obj("LoadingScreen").AddComponent<LoadingScreen>();

        GameObject menu = Obj("Menu", canvas);
        // This Btn overload writes the button's child label straight into the manager's text
        // field. The Start and Credits buttons themselves are not stored; only their labels are.
        Btn("StartButton", menu, m.ClickOnStart, out m.startText, "StartText");
        m.continueButton = Btn("ContinueButton", menu, m.ClickOnContinue, out m.continueText, "ContinueText");
        m.documentsButton = Btn("DocumentsButton", menu, m.ClickOnDocuments, out m.documentsText, "DocumentsText");
        Btn("CreditsButton", menu, m.ClickOnCredits, out m.creditsText, "CreditsText");
        // The manager keeps the sound button's own Image, together with the SoundOn and SoundOff
        // sprites assigned next.
        m.buttonImg = Btn("SoundButton", menu, m.ClickOnSound).GetComponent<Image>();
        m.soundOn = Art("SoundOn");
        m.soundOff = Art("SoundOff");
        // ClickOnLanguage takes an index, so a lambda fixes it at 0 or 1 for an onClick listener,
        // which takes no arguments.
        Btn("EnglishButton", menu, () => m.ClickOnLanguage(0));
        Btn("SpanishButton", menu, () => m.ClickOnLanguage(1));
        Btn("QuitButton", menu, m.ClickOnQuit);
        Btn("FacebookButton", menu, m.Facebook);
        Btn("TwitterButton", menu, m.Twitter);
        Btn("RateButton", menu, m.RateGame);
        m.leftSkullAnimator = Add<Animator>("LeftSkull", menu);
        m.rightSkullAnimator = Add<Animator>("RightSkull", menu);
        AudioSource ambience = Add<AudioSource>("JungleAmbience", menu);
        ambience.clip = new AudioClip("JungleAmbience", 60);
        ambience.loop = true;
        ambience.gameObject.AddComponent<SoundChecker>();
        m.fullVersionBox = Obj("FullVersionBox", menu);
        // The full-version button sits under FullVersionBox, so deactivating the box hides the
        // button too.
        Btn("FullVersionButton", m.fullVersionBox, m.ClickOnFullVersion, out m.fullVersionText, "FullVersionText");

        // The question, full-version and loading panels are created inactive, so only the menu
        // shows at first.
        GameObject question = m.questionPanel = Obj("Question", canvas, false);
        m.questionText = Label("QuestionText", question);
        Btn("YesButton", question, m.ClickOnYes, out m.yesText, "YesText");
        Btn("NoButton", question, m.ClickOnNo, out m.noText, "NoText");
        Btn("CancelButton", question, m.ClickOnCancel, out m.backAskText, "CancelText");

        GameObject full = m.fullVersionPanel = Obj("FullVersionPanel", canvas, false);
        m.fullversionText1 = Label("FullVersionText1", full);
        m.fullversionText2 = Label("FullVersionText2", full);
        Btn("FullVersionBack", full, m.ClickOnBackFromFullVersion, out m.backFullVersionText, "BackText");
        Btn("GetFullVersion", full, m.ClickOnGetFullVersion, out m.getFullVersionText, "GetFullVersionText");

        GameObject panel = loading.LoadingPanel = Obj("Loading", canvas, false);
        loading.progressBarImg = Img("LoadingBar", panel, "LoadingBar");
        // The loading bar starts empty.
        loading.progressBarImg.fillAmount = 0;
        loading.loadText = Label("LoadingText", panel);

        // With inGame false, back and continue call ClickOnBack and ClickOnContinue. The panel is
        // built last so that it lies over every other screen.
        Scenes.BuildDocuments(documents, canvas, false);
    }
}
