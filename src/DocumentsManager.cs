/*
 * Shows a panel where documents are typed out one at a time by a TypeWriter, lets the player step
 * back and forward through them, and tracks which are unlocked. documentWrittenId holds the
 * document on screen, with -1 meaning the credits. Back, Continue, the marks and DocumentWritten
 * all branch on it. DocumentWritten reveals the extra image and text for the current id, or the
 * two credits images. HideExtraElements clears them at the start of each new write. Start fills
 * the unlock list from DataManager, and the list is saved back through DataManager the first time
 * a document is registered in game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DocumentsManager : MonoBehaviour
{
    [Header("UI Elements")]
    public GameObject documentsPanel;
    public Image extraImg;
    public Text extraText;
    public Text universityText;
    public Text backText;
    public Text continueText;
    public List<GameObject> leftMarks;
    public List<GameObject> rightMarks;
    [Header("Others")]
    public TypeWriter typewritter;
    public int documentWrittenId;
    public List<bool> documentsUnlockedList;
    public List<Image> extraImages;
    public List<Image> creditsImages;
    /// <summary>
    /// Static, so DataManager and this class share the same count. leftMarks and rightMarks are
    /// indexed by document id, and the unlock list needs at least this many entries.
    /// </summary>
    public static int numDocuments = 5;

    void Start()
    {
        UpdateTexts();

        // With no saved flag the list keeps its inspector values.
        if (PlayerPrefs.GetInt("DocumentsSaved") == 1)
        {
            Managers.dataManager.LoadDocuments();
            for (int i = 0; i < numDocuments; i++)
            {
                // Overwrites element by element, so the list must already hold numDocuments
                // entries.
                documentsUnlockedList[i] = Managers.dataManager.documentsData.documentsUnlocked[i];
            }
        }
    }

    public void ShowDocumentsPanel(bool show)
    {
        documentsPanel.SetActive(show);
    }

    public bool DocumentsActivated()
    {
        return documentsPanel.activeInHierarchy;
    }

    public void WriteCredits()
    {
        // -1 puts the panel in credits mode, which ClickOnBack, ClickOnContinue and
        // DocumentWritten test for.
        documentWrittenId = -1;
        HideExtraElements();
        HideAllMarks();
        universityText.text = Managers.dataManager.textsData.GetMenuButtonTexts().credits;
        typewritter.WriteText(Managers.dataManager.textsData.GetOtherTexts().credits);
    }

    public void WriteDocument(int n)
    {
        documentWrittenId = n;
        HideExtraElements();
        universityText.text = Managers.dataManager.textsData.GetOtherTexts().university;
        typewritter.WriteText(Managers.dataManager.textsData.GetTypewritterTexts(n));
        CheckLeftMarks();
        CheckRightMarks();
    }

    public void RegisterDocument(int n)
    {
        documentsUnlockedList[n] = true;
    }

    public void ClickOnBack()
    {
        // From the credits or the first document, Back closes the panel. Otherwise it writes the
        // previous document, for example 3 to 2, without checking whether that document is
        // unlocked.
        if(documentWrittenId == -1 || documentWrittenId == 0)
        {
            ShowDocumentsPanel(false);
        }
        else
        {
            WriteDocument(documentWrittenId - 1);
        }
        Managers.soundManager.PlayButtonSound();
    }

    public void ClickOnBackInGame()
    {
        Managers.sceneManager.GoToMenu();
        Managers.soundManager.PlayButtonSound();
    }

    public void ClickOnContinue()
    {
        // Closes for the credits, the last document (id 4 when numDocuments is 5), or a locked
        // next document. Otherwise it writes id + 1. The last-document test comes before the list
        // lookup, so id + 1 is only used as an index while it is in range.
        if (documentWrittenId == -1 || documentWrittenId == numDocuments - 1 || !documentsUnlockedList[documentWrittenId + 1])
        {
            ShowDocumentsPanel(false);
        }
        else
        {
            WriteDocument(documentWrittenId + 1);
        }
        Managers.soundManager.PlayButtonSound();
    }


    public void ClickOnContinueInGame()
    {
        ShowDocumentsPanel(false);

        // Document 4 returns to the menu, document 0 does neither action, and any other id starts
        // the party walking. Each case then reaches the unlock step below.
        if (documentWrittenId == 4)
        {
            Managers.sceneManager.GoToMenu();

        }
        else if(documentWrittenId != 0)
        {
            Managers.friendsManager.MoveFriends();
        }

        // Registers and saves only the first time a document is read, so rereading it does not
        // write the file again.
        if (!documentsUnlockedList[documentWrittenId])
        {
            RegisterDocument(documentWrittenId);
            Managers.dataManager.SaveDocuments();
        }

        Managers.soundManager.PlayButtonSound();
    }

    public void UpdateTexts()
    {
        backText.text = Managers.dataManager.textsData.GetMenuButtonTexts().back;
        continueText.text = Managers.dataManager.textsData.GetMenuButtonTexts().continueBtn;
        universityText.text = Managers.dataManager.textsData.GetOtherTexts().university;
    }

    public void LoadExtras(int n)
    {
        // n indexes extraTextsList and extraImages in parallel, so both lists need an entry for
        // each document.
        extraText.text = Managers.dataManager.textsData.GetOtherTexts().extraTextsList[n];
        // Replaces the extraImg reference with the chosen image, so ShowExtraElements reveals that
        // one. The inspector value of extraImg is lost after the first call.
        extraImg = extraImages[n];
        extraImg.enabled = true;
    }

    public void ShowExtraElements()
    {
        extraImg.GetComponent<GhostElement>().ShowElement();
        extraText.GetComponent<GhostElement>().ShowElement();

    }

    public void HideExtraElements()
    {
        for (int i = 0; i < extraImages.Count; i++)
        {
            Image img = extraImages[i];
            img.GetComponent<GhostElement>().HideElement();
            // Hiding, zeroing alpha and disabling each image leaves none visible. LoadExtras then
            // re-enables only the chosen one.
            img.GetComponent<GhostElement>().SetAlpha(0);
            img.enabled = false;
        }

        extraText.GetComponent<GhostElement>().HideElement();
        extraText.GetComponent<GhostElement>().SetAlpha(0);

        // Indices 0 and 1 are touched only when the list holds more than one image.
        if (creditsImages.Count > 1)
        {
            creditsImages[0].GetComponent<GhostElement>().HideElement();
            creditsImages[0].GetComponent<GhostElement>().SetAlpha(0);
            creditsImages[0].enabled = false;

            creditsImages[1].GetComponent<GhostElement>().HideElement();
            creditsImages[1].GetComponent<GhostElement>().SetAlpha(0);
            creditsImages[1].enabled = false;
        }  
    }

    public void DocumentWritten()
    {
        if(documentWrittenId != -1)
        {
            LoadExtras(documentWrittenId);
            ShowExtraElements();
        }
        else
        {
            creditsImages[0].enabled = true;
            creditsImages[0].GetComponent<GhostElement>().ShowElement();
            creditsImages[1].enabled = true;
            creditsImages[1].GetComponent<GhostElement>().ShowElement();
        }
    }

    public void HideAllMarks()
    {
        for(int i=0; i < leftMarks.Count; i ++)
        {
            leftMarks[i].SetActive(false);
        }
        for(int i=0; i < rightMarks.Count; i ++)
        {
            rightMarks[i].SetActive(false);
        }
    }

    public void CheckLeftMarks()
    {
        for (int i = 0; i < leftMarks.Count; i++)
        {
            // Shows marks for documents before the current one. With id 2, marks 0 and 1 are on.
            // With -1 or 0, none are on.
            leftMarks[i].SetActive(i < documentWrittenId);
        }
    }

    public void CheckRightMarks()
    {
        // The presence of a GameManager in the scene separates the in-game case from the menu. In
        // game, only the current mark shows, with its first child on. In the menu, marks from the
        // current id onward show if unlocked, and only the current one has its child on. With id 1
        // and documents 0 to 3 unlocked, marks 1, 2 and 3 show and only mark 1 has its child on.
        if (FindObjectOfType<GameManager>())
        {
            for (int i = 0; i < rightMarks.Count; i++)
            {
                rightMarks[i].SetActive(i == documentWrittenId);
            }
            // Needs rightMarks to have an entry at documentWrittenId.
            rightMarks[documentWrittenId].transform.GetChild(0).gameObject.SetActive(true);

        }
        else
        {
            for (int i = 0; i < rightMarks.Count; i++)
            {
                rightMarks[i].SetActive(i >= documentWrittenId && documentsUnlockedList[i]);
                rightMarks[i].transform.GetChild(0).gameObject.SetActive(i == documentWrittenId);
            }

        }
    }
}
