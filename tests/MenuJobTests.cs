// Jobs 1 to 8 of JOBS.md: the menu scene, played through the host.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MenuJobTests
{
    [Fact]
    public void J01_NewGame_AsksAfterATutorial_ShowsLoading_OpensTheGame()
    {
        // Setting "Tutorial completed" to 1 is what brings up the start question, which here also
        // asks about the tutorial; J23 starts a first game without this pref and gets no question.
        using var p = new Play(prefs: ("Tutorial completed", 1));
        p.Do("click StartButton");
        // The expected text joins the new-game question and the tutorial question with a blank
        // line between them, so both parts and the separator must match.
        Assert.Equal(Texts().otherTexts.askNewGameText + "\n\n" + Texts().otherTexts.askTutorialText, Text("QuestionText"));
        // Cancel only closes the question, so the test presses Start again before choosing No.
        p.Do("click CancelButton");
        Assert.False(On("Question"));

        p.Do("click StartButton");
        p.Do("click NoButton");
        var seen = new List<int>();   // "Loading N %" with the bar at N %, N rising
        // The loop polls at most 20 times at 0.05 s steps, about one second in all, and stops as
        // soon as the scene leaves the menu. Each sample taken while LoadingText shows derives N
        // from the bar: a fillAmount of 0.5 gives (int)50 and expects "Loading 50 %" after
        // trimming.
        for (int i = 0; i < 20 && Scene == Scenes.Menu; i++, p.Wait(0.05f))
            if (On("LoadingText"))
            {
                int n = (int)(Get<Image>("LoadingBar").fillAmount * 100);
                Assert.Equal("Loading " + n + " %", Text("LoadingText").Trim());
                seen.Add(n);
            }
        // Comparing the samples with a sorted copy checks that they never fall; equal neighbours
        // pass, so a bar that holds still for a frame is accepted.
        Assert.Equal(seen.OrderBy(n => n), seen);
        // At least one sample must lie strictly between 0 and 100, so an empty list or a load that
        // jumps straight to the end fails.
        Assert.Contains(seen, n => n > 0 && n < 100);
        Assert.Equal(Scenes.Game, Scene);
        // A fresh game expects Continue at 0 and SkipTutorial at 1, the pref set by choosing No;
        // J02 expects Continue 1 after a loaded save.
        Assert.Equal(0, PlayerPrefs.GetInt("Continue"));
        Assert.Equal(1, PlayerPrefs.GetInt("SkipTutorial"));
        Assert.False(On("TutorialBox"));
        Assert.Equal(GameManager.GamePhase.LeaderSelection, Managers.gameManager.phase);

        // Back to the menu: "Yes" replays the tutorial.
        p.Do("click SelectionBack");
        Assert.Equal(Scenes.Menu, Scene);
        p.Do("click StartButton");
        p.Do("click YesButton");
        // The one second wait lets the game scene open; choosing Yes sets SkipTutorial back to 0,
        // and the first tutorial text is shown.
        p.Wait(1);
        Assert.Equal(0, PlayerPrefs.GetInt("SkipTutorial"));
        Assert.Equal(Texts().tutorialTextsList[0], Text("TutorialText"));
    }

    [Fact]
    public void J02_Continue_LoadsTheSavedLevelCoinsPartyAndItems()
    {
        using var p = new Play();
        // Continue cannot be pressed until a save exists.
        Assert.False(p.CanPress("ContinueButton"));
        // The test treats bought[0] as gear that one friend wears, and bought[1] and bought[2] as
        // the items in the two consumable slots.
        Item[] bought = p.SaveFromShop();
        // Coins and the friend index are read before the restart, so the values loaded afterwards
        // can be compared with them.
        int coins = Coins, friend = FriendFor(bought[0]);
        p.Restart();
        Assert.True(p.CanPress("ContinueButton"));
        p.Continue();
        Assert.Equal(1, PlayerPrefs.GetInt("Continue"));

        // The loaded level is 2, because paying to save moves the game on a level, as J21 shows.
        Assert.Equal((2, coins), (Managers.gameManager.currentLevel, Coins));
        Assert.Equal(new[] { 0, 2, 3, 4 }, Friends.Select(f => f.GetComponent<Character>().characterId));
        // Equipment.itemList keeps a weapon at index 0 and clothes at index 1; J20 uses the same
        // rule.
        Item gear = Friends[friend].GetComponent<Equipment>().itemList[bought[0].itemType == Item.ItemType.Weapon ? 0 : 1];
        Assert.Equal((bought[0].itemId, bought[0].stats.level, bought[0].stats.value), (gear.itemId, gear.stats.level, gear.stats.value));
        Assert.Equal(bought[0].GetAttributes(), gear.GetAttributes());
        // The expected attributes are the database base values plus the gear's amount at the same
        // index; a base of 10 with a +3 amount gives 13 in originalAttributes.
        float[] base_ = Stats(DataBases.characterDatabase.GetFriendById(Friends[friend].GetComponent<Character>().characterId)).characterAttributes;
        Assert.Equal(base_.Select((a, i) => a + gear.stats.attributes[i].amount), Stats(Friends[friend]).originalAttributes);
        Assert.Equal((bought[1].itemName, bought[2].itemName), (Get<Slot>("ConsumableSlot1").item.itemName, Get<Slot>("ConsumableSlot2").item.itemName));
        p.Wait(5);
        // The fight button shows the level as its day, so level 2 replaces #day with "2".
        Assert.Equal(Texts().menuButtonTexts.fight.Replace("#day", "2"), Text("FightText"));
    }

    [Fact]
    public void J03_Documents_WritesUnlockedDocumentsWithMarksAndExtras()
    {
        using var p = new Play();
        Assert.False(p.CanPress("DocumentsButton"));
        // Documents 0 and 1 are saved as unlocked and the rest as locked; DocumentsSaved set to 1
        // is what lets the button be pressed after the restart.
        new DocumentsData { documentsUnlocked = { true, true, false, false, false } }.SaveBinary("Documents");
        PlayerPrefs.SetInt("DocumentsSaved", 1);
        p.Restart();

        p.Do("click DocumentsButton");
        p.WaitWritten();
        Assert.Equal(Texts().typewritterTexts[0], Text("DocumentText"));
        Assert.Equal(Texts().otherTexts.extraTextsList[0], Text("ExtraText"));
        Assert.True(Get<Image>("Extra1").enabled);
        // While document 0 is shown, the marks expected are RightMark1 with its Current child and
        // RightMark2 without it. RightMark3 and LeftMark1 are hidden.
        Assert.True(On("RightMark1/Current") && On("RightMark2") && !On("RightMark2/Current") && !On("RightMark3") && !On("LeftMark1"));

        p.Do("click DocumentsContinue");
        p.WaitWritten();
        Assert.Equal(Texts().typewritterTexts[1], Text("DocumentText"));
        Assert.Equal(Texts().otherTexts.extraTextsList[1], Text("ExtraText"));
        // After moving to document 1, LeftMark1 appears, RightMark1 is hidden and Current moves
        // under RightMark2.
        Assert.True(On("LeftMark1") && !On("LeftMark2") && !On("RightMark1") && On("RightMark2/Current"));

        p.Do("click DocumentsContinue");   // document 2 is locked
        // Continuing past the last unlocked document closes the panel instead of showing the
        // locked one.
        Assert.False(On("Documents"));

        p.Do("click DocumentsButton");
        p.Do("click DocumentsContinue");
        p.Do("click DocumentsBack");
        // Reopening, going forward and then back returns to document 0; a second Back from there
        // closes the panel.
        Assert.Equal(0, Managers.documentsManager.documentWrittenId);
        p.Do("click DocumentsBack");
        Assert.False(On("Documents"));
    }

    [Fact]
    public void J04_Credits_WritesTheCreditsWithTheirImagesAndNoMarks()
    {
        using var p = new Play();
        p.Do("click CreditsButton");
        // The credits title is shown in UniversityText, the same header the documents use.
        Assert.Equal(Texts().menuButtonTexts.credits, Text("UniversityText"));
        p.WaitWritten();
        Assert.Equal(Texts().otherTexts.credits, Text("DocumentText"));
        Assert.True(Get<Image>("CreditsImage1").enabled && Get<Image>("CreditsImage2").enabled);
        // This passes when Extra1 is inactive or its image is disabled.
        Assert.False(On("Extra1") && Get<Image>("Extra1").enabled);
        // No active object whose name contains "Mark" may remain, so the credits show no document
        // marks.
        Assert.DoesNotContain(Engine.SceneObjects(), g => g.activeInHierarchy && g.name.Contains("Mark"));
        p.Do("click DocumentsContinue");
        Assert.False(On("Documents"));
    }

    [Fact]
    public void J05_Sound_TurnsOffAndOn_InTheMenuAndThePause_AndIsKept()
    {
        using var p = new Play();
        SoundManager.Music menu = Managers.soundManager.musicList.Find(m => m.musicEnum == SoundManager.MusicEnum.MenuMusic);
        AudioSource menuMusic = menu.audioSource;
        // At the start of the test, sound is on and the menu music plays at its maxVolume.
        Assert.Equal(menu.maxVolume, menuMusic.volume);
        // Turning sound off saves Sound as 0, swaps the sprite to SoundOff and sets the music
        // volume to 0. It also mutes every effect source and the jungle ambience.
        p.Do("click SoundButton");
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.Equal("SoundOff", Get<Image>("SoundButton").sprite.name);
        Assert.Equal(0, menuMusic.volume);
        Assert.True(Managers.soundManager.audioSourceList.All(s => s.mute));
        Assert.True(Get<AudioSource>("JungleAmbience").mute);

        p.Restart();   // the next run keeps it off
        Assert.False(Managers.soundManager.soundActivated);
        Assert.Equal("SoundOff", Get<Image>("SoundButton").sprite.name);
        Assert.True(Get<AudioSource>("JungleAmbience").mute);
        Assert.Equal(0, Managers.soundManager.currentMusic.audioSource.volume);
        p.Do("click SoundButton");   // on after a muted start: the music plays at its volume, the ambience too
        menu = Managers.soundManager.currentMusic;
        Assert.True(menu.audioSource.isPlaying && Get<AudioSource>("JungleAmbience").isPlaying && !Get<AudioSource>("JungleAmbience").mute);
        Assert.Equal(menu.maxVolume, menu.audioSource.volume);
        // Sound is turned off again before the fight, so the pause panel has to show SoundOff, the
        // state that was kept.
        p.Do("click SoundButton");

        p.Fight();
        p.Do("click MenuButton");
        Assert.Equal("SoundOff", Get<Image>("PauseSoundButton").sprite.name);
        p.Do("click PauseSoundButton");
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.Equal("SoundOn", Get<Image>("PauseSoundButton").sprite.name);
        // The pause button and the panel manager's sound image must both switch to SoundOn.
        Assert.Equal("SoundOn", Managers.panelManager.soundGOImg.sprite.name);
        SoundManager.Music battle = Managers.soundManager.currentMusic;
        Assert.Equal((SoundManager.MusicEnum.BattleMusic, battle.maxVolume, true), (battle.musicEnum, battle.audioSource.volume, battle.audioSource.isPlaying));
        Assert.True(Managers.soundManager.audioSourceList.All(s => !s.mute));

        p.Do("click ResumeButton");   // a sound more than the effect sources is skipped
        // The loop runs Count + 1 times, since i goes from 0 up to Count inclusive. With 4 sources
        // it plays 5 clips of 60 s, so the last one finds every source busy; the portrait click
        // then asks for one more sound, and every source must still hold the long clip.
        for (int i = 0; i <= Managers.soundManager.audioSourceList.Count; i++)
            Managers.soundManager.PlayClip(new AudioClip("Long", 60));
        p.Do("click FriendPortrait1");
        Assert.True(Managers.soundManager.audioSourceList.All(s => s.clip.name == "Long" && s.isPlaying));
    }

    [Fact]
    public void J06_Language_SpanishAndEnglishEverywhere()
    {
        using var p = new Play();
        // Texts(0) is English and Texts(1) Spanish, matching Language 0 and 1 below. The start
        // texts must differ, or the later checks would pass without any switch.
        LanguageTexts en = Texts(0), es = Texts(1);
        Assert.NotEqual(en.menuButtonTexts.startGame, es.menuButtonTexts.startGame);
        p.Do("click SpanishButton");
        Assert.Equal(1, PlayerPrefs.GetInt("Language"));
        Assert.Equal(new[] { es.menuButtonTexts.startGame, es.menuButtonTexts.continueGame, es.menuButtonTexts.documents, es.menuButtonTexts.credits },
            new[] { Text("StartText"), Text("ContinueText"), Text("DocumentsText"), Text("CreditsText") });
        // The question text is read from the MainMenuManager field without opening the question,
        // so it is checked while hidden.
        Assert.Equal(es.otherTexts.askNewGameText + "\n\n" + es.otherTexts.askTutorialText, Object.FindObjectOfType<MainMenuManager>().questionText.text);

        // With this pref set, Start brings up the question whose No button the test presses next.
        PlayerPrefs.SetInt("Tutorial completed", 1);
        p.Do("click StartButton");
        p.Do("click NoButton");
        // 0.15 s falls inside the loading, which J01 finds lasts about a second, so the Spanish
        // loading text can be read.
        p.Wait(0.15f);
        Assert.StartsWith("Cargando", Text("LoadingText"));
        p.Wait(1);
        Assert.Equal((es.selectionGUITexts.chooseLeader, es.otherTexts.university), (Text("ChooseText"), Text("UniversityText")));
        p.WaitWritten();
        Assert.Equal(es.typewritterTexts[0], Text("DocumentText"));

        p.Do("click DocumentsBack");   // back to the menu
        p.Do("click EnglishButton");
        Assert.Equal(0, PlayerPrefs.GetInt("Language"));
        Assert.Equal(en.menuButtonTexts.startGame, Text("StartText"));
        // The Yes button's label also switches back, read from the MainMenuManager field.
        Assert.Equal(en.menuButtonTexts.yes, Object.FindObjectOfType<MainMenuManager>().yesText.text);
    }

    [Fact]
    public void J07_Quit_EndsTheHost()
    {
        using var p = new Play();
        Assert.False(p.Host.Quit);
        // Do returns the host's output, which holds the quit message.
        Assert.Contains("The game has quit.", p.Do("click QuitButton"));
        Assert.True(p.Host.Quit);
    }

    [Fact]
    public void J08_Links_OpenTheirAddresses_FullVersionOnlyInALiteBuild()
    {
        using var p = new Play();
        // Each link button writes an "Open URL" line to the host output; the rate button and
        // GetFullVersion open the same store address.
        Assert.Contains("Open URL: https://www.facebook.com/examplestudio/", p.Do("click FacebookButton"));
        Assert.Contains("Open URL: https://twitter.com/examplegame", p.Do("click TwitterButton"));
        Assert.Contains("Open URL: market://details?id=YOUR_PACKAGE_ID", p.Do("click RateButton"));
        // A full build hides the full-version box.
        Assert.False(On("FullVersionBox"));

        // isLite is set on the type before the restart, so the rebuilt menu runs as a lite build.
        GameManager.isLite = true;
        p.Restart();
        p.Do("click FullVersionButton");
        Assert.Equal(Texts().otherTexts.fullVersionPanelText1, Text("FullVersionText1"));
        Assert.Contains("Open URL: market://details?id=YOUR_PACKAGE_ID", p.Do("click GetFullVersion"));
        p.Do("click FullVersionBack");
        // Back closes only the panel; the box stays on the menu.
        Assert.False(On("FullVersionPanel"));
        Assert.True(On("FullVersionBox"));
    }
}
