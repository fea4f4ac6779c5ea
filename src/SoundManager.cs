/*
 * Plays background music and one-shot effects, and applies the on/off sound setting to both. Music
 * fades are driven by flags: the start methods only set increasing or decreasing, and Update moves
 * each flagged track's volume by transitionSpeed until it reaches its bound. Effects play on a
 * pool of AudioSources, using the first idle one. Every play call checks soundActivated, and
 * TurnSound also switches the pool, the current music and every SoundChecker in the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using System;

public class SoundManager : MonoBehaviour {

    public bool soundActivated = true;

    public Music currentMusic;
    public List<Music> musicList;
    [Header ("Music")]
    public float transitionSpeed = 0.02f;

    [Header ("Sounds")]
    public GameObject FXParent;
    public AudioSource buttonAudioSource;
    public Sound menuButtonSound;
    public List<AudioSource> audioSourceList;
    public List<Sound> soundList;

    /// <summary>
    /// A saved value of 1 means on and any other stored value means off; with no saved key, the
    /// inspector default stays.
    /// </summary>
    private void Awake () {
        //Cargamos los datos del sonido
        if (PlayerPrefs.HasKey ("Sound")) {
            soundActivated = PlayerPrefs.GetInt ("Sound") == 1;
        }
    }

    /// <summary>
    /// Fades advance once per frame, so their speed depends on frame rate: at 0.02 a track goes
    /// from 0 to a maxVolume of 1 in 50 frames. When both flags are set, increasing wins.
    /// </summary>
    public void Update () {
        foreach (Music m in musicList) {
            if (m.increasing) {
                m.IncreaseVolume (transitionSpeed);
            } else if (m.decreasing) {
                m.DecreaseVolume (transitionSpeed);
            }
        }
    }

    /// <summary>
    /// Muting the pool also silences effects already playing, while music is set to volume 0 or
    /// back to maxVolume, so it keeps its playback position.
    /// </summary>
    public void TurnSound (bool on) {

        soundActivated = on;
        TurnMuteAudioSources (!on);

        if (soundActivated) {
            //Pongo la música actual a máximo volumen
            if (currentMusic != null) {
                currentMusic.UnMute ();
            }

            SoundChecker[] musicCheckerArray = FindObjectsOfType<SoundChecker> ();
            foreach (SoundChecker sc in musicCheckerArray) {
                sc.Play ();
            }
        } else {
            //Pongo la música actual a mute
            if (currentMusic != null) {
                currentMusic.Mute ();
            }

            SoundChecker[] musicCheckerArray = FindObjectsOfType<SoundChecker> ();
            foreach (SoundChecker sc in musicCheckerArray) {
                sc.Mute ();
            }
        }
    }

    public void TurnSound () { //Sin parámetro
        TurnSound (!soundActivated);
    }

    /// <summary>
    /// Crossfades: the old track starts fading out and the new one fades in from its current
    /// volume, restarting from the beginning when reset is true. With sound off, the new track is
    /// only selected and not faded in. If musicEnum names the current track, its decrease is
    /// replaced by the increase on the same object.
    /// </summary>
    public void PlayTransitionMusic (MusicEnum musicEnum, bool reset) {

        //Reduzco el volumen de la actual
        if (currentMusic != null) {
            currentMusic.StartDecrease ();
        }

        //Aumento el de la música dada y la reinicio si es necesario
        currentMusic = musicList.Find (t => t.musicEnum == musicEnum);
        if (reset) {
            currentMusic.Reset ();
        }

        if (soundActivated) {
            currentMusic.StartIncrease ();
        }

    }

    /// <summary>
    /// Switches without a fade: the old track drops to volume 0 and the new one starts at
    /// maxVolume.
    /// </summary>
    public void PlayMusic (MusicEnum musicEnum) {
        //Paramos la música
        StopCurrentMusic ();

        currentMusic = musicList.Find (t => t.musicEnum == musicEnum);

        if (soundActivated) {
            currentMusic.Play ();
        }
    }

    public void StopCurrentMusic () {
        // A track tagged None is never muted here.
        if (currentMusic != null && currentMusic.musicEnum != MusicEnum.None) {
            currentMusic.Mute ();
        }
    }

    /// <summary>
    /// With currentMusic cleared, later calls to TurnSound and PlayTransitionMusic leave the old
    /// track alone.
    /// </summary>
    public void NoMusic () {
        StopCurrentMusic ();
        currentMusic = null;
    }

    /// <summary>
    /// Picks a random clip from the given track's clip list.
    /// </summary>
    public void ChangeClipMusic (MusicEnum musicEnum) {
        musicList.Find (t => t.musicEnum == musicEnum).ChangeClip ();
    }

    public void PlayButtonSound () {
        if (soundActivated) {
            buttonAudioSource.Play ();
        }
    }

    //Sonidos
    public void PlayClip (AudioClip clip) {
        // Plays at full volume, 1.
        PlayClip (clip, 1);
    }

    public void PlayClip (AudioClip clip, float volume) {
        if (soundActivated) {
            AudioSource source = GetFreeAudioSource ();
            if (source == null)
                return;
            source.clip = clip;
            source.volume = volume;
            source.Play ();
        }
    }

    /// <summary>
    /// The volume comes from the Sound entry; an enum with no entry only logs a message.
    /// </summary>
    public void PlayClip (SoundEnum soundEnum) {
        if (soundActivated) {
            AudioSource source = GetFreeAudioSource ();
            if (source == null)
                return;
            Sound sound = soundList.Find (t => t.soundEnum == soundEnum);

            if (sound != null) {
                source.clip = sound.clip;
                source.volume = sound.volume;
                source.Play ();
            } else {
                Debug.Log ("FAIL: No se ha inicializado el clip " + soundEnum);

            }

        }

    }

    /// <summary>
    /// Returns the first source that isn't playing, or null when every source is busy.
    /// </summary>
    private AudioSource GetFreeAudioSource () {
        return audioSourceList.FirstOrDefault (t => !t.isPlaying);
    }


    public void StopAudioSources () {
        foreach (AudioSource audioSource in audioSourceList) {
            audioSource.Stop ();
        }
    }

    /// <summary>
    /// Mute keeps the sources running silently, while PauseAudioSources halts them in place and
    /// ResumeAudioSources continues from that point.
    /// </summary>
    public void TurnMuteAudioSources (bool mute) {
        foreach (AudioSource audioSource in audioSourceList) {
            audioSource.mute = mute;
        }
    }

    public void PauseAudioSources () {
        foreach (AudioSource audioSource in audioSourceList) {
            audioSource.Pause ();
        }
    }

    public void ResumeAudioSources () {
        foreach (AudioSource audioSource in audioSourceList) {
            audioSource.UnPause ();
        }
    }

    /// <summary>
    /// Editor helper run from the component's context menu; it copies each enum name into soundName
    /// for display.
    /// </summary>
    [ContextMenu ("Put Names")]
    private void PutNamesInInspector () {
        foreach (Sound sound in soundList) {
            sound.soundName = sound.soundEnum.ToString ();
        }

        foreach (Music music in musicList) {
            music.soundName = music.musicEnum.ToString ();
        }
    }

    [ContextMenu ("Reorder Sounds")]
    private void ReorderSounds () {
        // The names are refreshed first because the sort compares soundName.
        PutNamesInInspector ();
        soundList.Sort (CompareListByName);
    }

    [ContextMenu ("Delete None clips")]
    private void DeleteNoneClips () {
        soundList.RemoveAll (t => t.soundEnum == SoundEnum.None);
    }

    /// <summary>
    /// Rebuilds the effect pool from every AudioSource under FXParent.
    /// </summary>
    [ContextMenu ("Load audio sources")]
    private void LoadAudioSources () {
        audioSourceList = FXParent.GetComponentsInChildren<AudioSource> ().ToList ();
    }

    private static int CompareListByName (Sound s1, Sound s2) {
        return s1.soundName.CompareTo (s2.soundName);
    }

    [Serializable]
    public class Sound {
        [HideInInspector]
        public string soundName;
        public SoundEnum soundEnum;
        public AudioClip clip;
        [Range (0, 1)]
        public float volume;
    }

    [Serializable]
    public class Music {
        [HideInInspector]
        public string soundName;
        public MusicEnum musicEnum;

        public AudioSource audioSource;
        public List<AudioClip> clipList;
        public float volume;
        [Range (0, 1)]
        public float maxVolume;

        public bool increasing, decreasing;

        /// <summary>
        /// Raises the volume, clamped to maxVolume, and clears increasing once the cap is reached;
        /// the volume field mirrors the source's level. Example: 0.99 plus 0.02 clamps to 1, and
        /// the fade stops.
        /// </summary>
        public void IncreaseVolume (float amount) {
            audioSource.volume = Mathf.Clamp (audioSource.volume + amount, 0, maxVolume);
            increasing = audioSource.volume < maxVolume;
            volume = audioSource.volume;
        }

        /// <summary>
        /// Works like IncreaseVolume in reverse, clearing decreasing when the volume reaches 0.
        /// </summary>
        public void DecreaseVolume (float amount) {
            audioSource.volume = Mathf.Clamp (audioSource.volume - amount, 0, maxVolume);
            decreasing = audioSource.volume > 0;
            volume = audioSource.volume;
        }

        public void StartIncrease () {
            decreasing = false;
            increasing = true;
        }

        public void StartDecrease () {
            increasing = false;
            decreasing = true;
        }

        /// <summary>
        /// Stopping before playing restarts the clip from its beginning.
        /// </summary>
        public void Reset () {
            audioSource.Stop ();
            audioSource.Play ();
        }

        public void Play () {
            increasing = false;
            decreasing = false;
            audioSource.volume = maxVolume;
            volume = maxVolume;
            audioSource.Play ();
        }

        /// <summary>
        /// Only the volume changes; the source keeps playing, so UnMute brings it back at its
        /// current position.
        /// </summary>
        public void Mute () {
            increasing = false;
            decreasing = false;
            audioSource.volume = 0;
            volume = 0;
        }

        public void UnMute () {
            increasing = false;
            decreasing = false;
            audioSource.volume = maxVolume;
            volume = maxVolume;
        }

        /// <summary>
        /// Random.Range with ints excludes the upper bound, so the index runs from 0 to Count - 1;
        /// an empty list leaves the clip unchanged.
        /// </summary>
        public void ChangeClip () {
            if (clipList.Count > 0) {
                audioSource.clip = clipList[UnityEngine.Random.Range (0, clipList.Count)];
            }
        }
    }

    //Emuns
    public enum MusicEnum {
        None, MenuMusic, SelectionMusic, BattleMusic, EquipmentMusic
    }

    public enum SoundEnum {
        None, ButtonSound, BuySound, SellSound, RerollSound, GameOver, Explosion,
        EnergyExplosion, GoodConsumable, BadConsumable, SkullLaugh, Win, Walking, 
        ClickOnPortrait, Equip, Support
    }

}
