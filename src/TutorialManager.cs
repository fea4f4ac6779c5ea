/*
 * Walks the player through numbered tutorial steps: each step puts its text in the tutorial box
 * and pauses the game if the step is listed in pauseSteps. A step ends through the box button, or
 * through a TutorialAction naming that same step, and the game is then unpaused with its speed
 * restored. The next step follows at once, except after LastStep or before a step the game starts
 * itself; there the box is only hidden until a later StartTutorialStep call. No step starts while
 * activated is false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    public enum TutorialEvents { ClickOnPortrait = 1 };

    const int LastStep = 39;

    [Header("Tutorial Info")]
    public bool activated;
    public List<int> pauseSteps;
    int _currentStep = -1;
    List<int> _gameStartedSteps = new List<int> { 6, 7, 16, 22, 23 }; //Steps the game starts itself

    [Header("Tutorial Box")]
    public GameObject tutorialBox;
    public Text tutorialText;

    public void StartTutorial()
    {
        activated = true;
        StartTutorialStep(0);
    }

    public void StartTutorialStep(int step)
    {
        if (!activated)
            return;

        _currentStep = step;
        tutorialText.text = Managers.dataManager.textsData.GetTutorialText(step);
        tutorialBox.SetActive(true);

        if (CurrentStepHasPause())
            Managers.gameManager.PauseGame(true);
    }

    //The player did what the step asks
    public void TutorialAction(int step)
    {
        if (step == _currentStep)
            NextStep();
    }

    public void TutorialAction(TutorialEvents tutorialEvent)
    {
        // Events are matched against step numbers: ClickOnPortrait is 1, so it advances the
        // tutorial only while step 1 is showing.
        TutorialAction((int)tutorialEvent);
    }

    //Botón de la caja del tutorial
    public void ClickOnTutorialBox()
    {
        NextStep();
    }

    public void HideTutorialBox()
    {
        tutorialBox.SetActive(false);
    }

    public bool CurrentStepHasPause()
    {
        return pauseSteps.Contains(_currentStep);
    }

    public void TutorialEnd()
    {
        activated = false;
        HideTutorialBox();
        PlayerPrefs.SetInt("Tutorial completed", 1);
    }

    void NextStep()
    {
        if (CurrentStepHasPause())
        {
            Managers.gameManager.PauseGame(false);
            Managers.gameManager.SetGameSpeed(Managers.gameManager.gameSpeed);
        }

        //Step 7 took the ready panel's place
        if (_currentStep == 15)
            Managers.panelManager.ShowReadyPanel(true);
        //The shop phase disabled them for the tutorial
        else if (_currentStep == LastStep)
        {
            activated = false; //No steps left: the save button follows the coins again
            Managers.inventoryGUIManager.enableContinueButtons(true);
        }

        // Leaving step 5 only hides the box, since step 6 is started by the game, while leaving
        // step 8 shows step 9 straight away.
        if (_currentStep == LastStep || _gameStartedSteps.Contains(_currentStep + 1))
            HideTutorialBox();
        else
            StartTutorialStep(_currentStep + 1);
    }
}
