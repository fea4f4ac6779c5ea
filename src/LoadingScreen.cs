/*
 * Shows a loading panel and loads a scene asynchronously, writing the percentage in the chosen
 * language to a text and a fill bar. LoadScene stores the scene name, shows the panel and starts
 * the coroutine 0.1 seconds later. With loadOnAwake, the stored levelScene loads after loadTimer
 * seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class LoadingScreen : MonoBehaviour {

    //Temas selección escena, ya hecho con Recursos a Recursos
    public bool loadOnAwake;
    public float loadTimer;
    public string levelScene;

    //Pantalla de loading
    public GameObject LoadingPanel;
    public Image progressBarImg;
    public Text loadText;     

    //Temas barra de carga
    float _loadProgress;
    string _loadingString;

    void Awake(){
        changeLoadingLanguage ();
        // The word must be chosen before this line, so the first text already reads in the right
        // language.
        loadText.text = _loadingString + " 0 %";
        if(loadOnAwake)
           Invoke("LoadDefaultScene",loadTimer);
    }


    /// <summary>
    /// Depending the language selected, the text in the loading bar will be different
    /// </summary>
    public void changeLoadingLanguage()
    {
        //The loading word in English is Loading and it must be especified
        _loadingString = PlayerPrefs.GetInt ("Language") == 0 ? "Loading" : "Cargando"; 
    }

    void LoadDefaultScene()
    {
        LoadScene(levelScene);
    }


    void LoadDelay()
    {
        StartCoroutine (LoadSceneRutine ());
    }

    /// <summary>
    /// Loads the new scene depending the name parameter
    /// </summary>
    /// <param name="nombre">Name of the scene to which the game will be changed.</param>
    public void LoadScene(string nombre)
    {
        LoadingPanel.SetActive (true);        
        levelScene = nombre;                 
        Invoke ("LoadDelay",0.1f);          
    }

    /// <summary>
    /// This coroutine displays the progress of the loading in a text in the top of the screen and in the loading bar
    /// </summary>
    IEnumerator LoadSceneRutine()
    {
        AsyncOperation async = Application.LoadLevelAsync (levelScene);

        while (!async.isDone) {
            // Dividing by 0.9 rescales the reported progress. For example, 0.45 becomes 0.5, which
            // shows "50 %" and half the bar.
            _loadProgress = async.progress/0.9f;                               
            loadText.text = _loadingString+" " + (int)(_loadProgress*100) + " % ";            
            progressBarImg.fillAmount = _loadProgress;
            yield return null;
        }
    }
   
}
