// The game's two scenes, registered with the engine as Unity's build settings list them ("Menu" is
// index 0, "Game" index 1), and the objects that both scenes hold: camera, managers, databases,
// data, sound, scene names and the documents panel.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

public static class Scenes
{
    public const string Menu = "Menu", Game = "Game";

    public static void Register()
    {
        Engine.RegisterScene(Menu, MenuScene.Build);
        Engine.RegisterScene(Game, GameScene.Build);
    }

    /// <summary>
    /// Builds what both scenes hold and returns the canvas that their screens go under; the scene
    /// adds the documents panel last (BuildDocuments), so that it lies over its screens.
    /// </summary>
    public static GameObject BuildCommon(out GameObject dataBases, out DocumentsManager documents)
    {
        Camera camera = Add<Camera>("Main Camera", null);
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);

        Obj("Managers").AddComponent<Managers>();
        dataBases = Obj("DataBases");
        dataBases.AddComponent<DataBases>();
        BuildColors(dataBases.AddComponent<ColorDatabase>());
        Obj("DataManager").AddComponent<DataManager>();
        BuildSound(Obj("SoundManager").AddComponent<SoundManager>());
        SceneManager scenes = Obj("SceneManager").AddComponent<SceneManager>();
        scenes.menuScene = Menu;
        scenes.gameScene = Game;

        documents = Obj("DocumentsManager").AddComponent<DocumentsManager>();
        return Obj("Canvas");
    }

    static void BuildColors(ColorDatabase c)
    {
        c.red = new Color(0.85f, 0.15f, 0.1f);
        c.blue = new Color(0.15f, 0.4f, 0.9f);
        c.green = new Color(0.2f, 0.7f, 0.25f);
        c.jungleColor = new Color(0.85f, 1f, 0.85f);
        c.caveColor = new Color(0.7f, 0.75f, 0.95f);
        c.ruinsColor = new Color(1f, 0.9f, 0.75f);
        c.templeColor = new Color(1f, 0.8f, 0.8f);
    }

    /// <summary>A source for each music track, a clip for each sound, a pool of effect sources and the button source.</summary>
    static void BuildSound(SoundManager sound)
    {
        GameObject go = sound.gameObject;
        foreach (SoundManager.MusicEnum music in Enum.GetValues(typeof(SoundManager.MusicEnum)))
        {
            AudioSource source = Add<AudioSource>(music + "Source", go);
            source.clip = new AudioClip(music.ToString(), 120);
            source.loop = true;
            source.volume = 0;
            sound.musicList.Add(new SoundManager.Music
            {
                musicEnum = music, audioSource = source, maxVolume = 1,
                clipList = new List<AudioClip> { source.clip, new AudioClip(music + "2", 120) },
            });
        }
        foreach (SoundManager.SoundEnum s in Enum.GetValues(typeof(SoundManager.SoundEnum)))
            sound.soundList.Add(new SoundManager.Sound { soundEnum = s, clip = new AudioClip(s.ToString(), 0.5f), volume = 1 });
        sound.menuButtonSound = sound.soundList.Find(s => s.soundEnum == SoundManager.SoundEnum.ButtonSound);
        sound.FXParent = Obj("FX", go);
        for (int i = 1; i <= 16; i++)
            sound.audioSourceList.Add(Add<AudioSource>("FX" + i, sound.FXParent));
        sound.audioSourceList.ForEach(s => s.playOnAwake = false);
        sound.buttonAudioSource = Add<AudioSource>("ButtonSource", go);
        sound.buttonAudioSource.playOnAwake = false;
        sound.buttonAudioSource.clip = new AudioClip("Button", 0.2f);
    }

    /// <summary>
    /// The documents panel: the typewriter's page, five extras, two credits images, five left and five
    /// right marks (each right mark with a child), back and continue.
    /// </summary>
    public static void BuildDocuments(DocumentsManager d, GameObject canvas, bool inGame)
    {
        GameObject panel = d.documentsPanel = Obj("Documents", canvas, false);
        d.universityText = Label("UniversityText", panel);
        d.typewritter = Label("DocumentText", panel).gameObject.AddComponent<TypeWriter>();
        d.typewritter.lettersPerSecond = 100;
        for (int i = 1; i <= DocumentsManager.numDocuments; i++)
            d.extraImages.Add(Ghost(Img("Extra" + i, panel, "Extra" + i, false)));
        d.extraImg = d.extraImages[0];
        d.extraText = Ghost(Label("ExtraText", panel));
        for (int i = 1; i <= 2; i++)
            d.creditsImages.Add(Ghost(Img("CreditsImage" + i, panel, "Credits" + i, false)));
        for (int i = 1; i <= DocumentsManager.numDocuments; i++)
        {
            d.leftMarks.Add(Img("LeftMark" + i, panel, "LeftMark", true, false).gameObject);
            GameObject right = Img("RightMark" + i, panel, "RightMark", true, false).gameObject;
            Img("Current", right, "CurrentMark", true, false);
            d.rightMarks.Add(right);
            d.documentsUnlockedList.Add(false);
        }
        if (inGame)
        {
            Btn("DocumentsBack", panel, d.ClickOnBackInGame, out d.backText, "BackText");
            Btn("DocumentsContinue", panel, d.ClickOnContinueInGame, out d.continueText, "ContinueText");
        }
        else
        {
            Btn("DocumentsBack", panel, d.ClickOnBack, out d.backText, "BackText");
            Btn("DocumentsContinue", panel, d.ClickOnContinue, out d.continueText, "ContinueText");
        }
    }
}
