using UnityEngine;

public class SoundChecker : MonoBehaviour
{
    //Sigue la configuración de sonido al cargar la escena
    void Start()
    {
        if (Managers.soundManager.soundActivated)
            Play();
        else
            Mute();
    }

    public void Play()
    {
        GetComponent<AudioSource>().mute = false;
        GetComponent<AudioSource>().Play();
    }

    public void Mute()
    {
        GetComponent<AudioSource>().mute = true;
    }
}
