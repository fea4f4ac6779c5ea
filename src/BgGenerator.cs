/*
 * Puts the three background layer sprites in place from one combination that the background
 * database returns for the game manager's current level.
 */
using UnityEngine;

public class BgGenerator : MonoBehaviour
{
    [Header("Background layers")]
    public SpriteRenderer frontBg;
    public SpriteRenderer middleBg;
    public SpriteRenderer backBg;

    //Fondo aleatorio de la zona del nivel actual
    public void ChangeBackground()
    {
        BackgroundCombination combination = DataBases.backgroundDatabase.GetBackgroundCombinationByLevel(Managers.gameManager.currentLevel);
        frontBg.sprite = combination.frontBg;
        middleBg.sprite = combination.middleBg;
        backBg.sprite = combination.backBg;
    }
}
