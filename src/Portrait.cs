/*
 * Binds a UI portrait slot to a character and draws its image, selection, health bar, target icon,
 * time bar and state icons. Clicks are routed by game phase to the selection GUI or the battle
 * GUI. Tutorial steps are reported during leader selection and battle, and a click sound plays in
 * every phase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Portrait : MonoBehaviour
{
    public int index;

    public int characterId;

    public bool isLeaderPortrait;

    public GameObject characterObj;

    [Header("ImagesObj")]
    public Image characterImg;

    public Image selectedImg;
    public Transform healthImgTransform;
    public Image targetPortraitImg;
    public Image timeBarImg;
    public List<GameObject> statesImgObj;


    public void ClickOnIt()
    {
        switch (Managers.gameManager.phase)
        {
            case GameManager.GamePhase.LeaderSelection:

                Managers.tutorialManager.TutorialAction(0);

                Managers.selectionGUIManager.ClickOnPortrait(this);
                break;

            case GameManager.GamePhase.EscortSelection:
                Managers.selectionGUIManager.ClickOnPortrait(this);
                break;

            case GameManager.GamePhase.Battle:

                Managers.tutorialManager.TutorialAction(9);

                Managers.battleGUIManager.ClickOnPortrait(this);
                break;
        }

        Managers.soundManager.PlayClip(SoundManager.SoundEnum.ClickOnPortrait);
    }

    public void FillPortrait(Character character)
    {
        characterId = character.characterId;
        characterImg.sprite = character.portraitImg;
        isLeaderPortrait = character.isLeader;
        characterObj = character.gameObject;
    }

    /// <summary>
    /// A characterId of -1 marks a slot with no character; FillPortrait overwrites it.
    /// </summary>
    public bool IsEmpty()
    {
        return characterId == -1;
    }

    public void TurnSelectedImg(bool on)
    {
        selectedImg.enabled = on;
    }

    public void TurnPortraitImage(bool on)
    {
        var color = GetComponent<Image>().color;
        // A dimmed portrait is drawn at half opacity rather than hidden.
        color.a = on ? 1 : 0.5f;
        GetComponent<Image>().color = color;
    }

    public void UpdatePortraitHealth(float proportion)
    {
        // Scales the health image vertically by the given ratio. CharacterStats passes the missing
        // fraction, so at full health the image has zero height.
        healthImgTransform.localScale = new Vector3(1, proportion, 1);
    }

    public void TurnStateImg(AlteredStates.StatesEnum state, bool on)
    {
        // statesImgObj must be ordered like AlteredStates.StatesEnum, because the enum value is
        // used as the index.
        statesImgObj[(int) state].SetActive(on);
    }

    public void ResetStatesImg()
    {
        foreach (GameObject obj in statesImgObj)
        {
            obj.SetActive(false);
        }
    }

    public void SetTargetImg(Character characterTarget)
    {
        // A multiple-attack character aiming at the opposite side shows its own attackImg.
        // Same-side targets and single attackers show the target's portrait.
        if (characterObj.GetComponent<CharacterStats>().hasMultipleAttack && characterTarget.isFriend() != characterObj.GetComponent<Character>().isFriend())
        {
            targetPortraitImg.sprite = characterObj.GetComponent<Character>().attackImg;

        }
        else
        {

            targetPortraitImg.sprite = characterTarget.portraitImg;
        }
        targetPortraitImg.enabled = true;
    }

    public void HideTargetImg()
    {
        targetPortraitImg.sprite = null;
        targetPortraitImg.enabled = false;
    }

    public void ResetTimeBar()
    {
        timeBarImg.fillAmount = 0;
    }

    public void UpdateTimeBar(float amount)
    {
        timeBarImg.fillAmount = amount;
    }
}
