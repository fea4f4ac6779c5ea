/*
 * Acts as a static lookup of the scene's manager components, so other scripts can write
 * Managers.gameManager and the like instead of searching the scene. All fields are filled in this
 * component's Awake with FindObjectOfType, so a manager missing from the scene leaves its field
 * null. Scripts whose own Awake runs earlier may still see the previous values. Because the fields
 * are static, they keep their references after a scene change until the next Managers.Awake
 * overwrites them.
 */
using UnityEngine;

public class Managers : MonoBehaviour 
{
    public static GameManager gameManager;
    public static SceneManager sceneManager;
    public static FriendsManager friendsManager;
    public static EnemiesManager enemiesManager;
    public static InventoryManager inventoryManager;
    public static InventoryGUIManager inventoryGUIManager;
    public static SelectionManager selectionManager;
    public static SelectionGUIManager selectionGUIManager;
    public static BattleManager battleManager;
    public static BattleGUIManager battleGUIManager;
    public static TutorialManager tutorialManager;
    public static SoundManager soundManager;
    public static PanelManager panelManager;
    public static DataManager dataManager;
    public static DocumentsManager documentsManager;

    void Awake ()
    {
        gameManager = FindObjectOfType<GameManager>();
        sceneManager = FindObjectOfType<SceneManager>();
        friendsManager = FindObjectOfType<FriendsManager>();
        enemiesManager = FindObjectOfType<EnemiesManager>();
        inventoryManager = FindObjectOfType<InventoryManager>();
        inventoryGUIManager = FindObjectOfType<InventoryGUIManager>();
        selectionManager = FindObjectOfType<SelectionManager>();
        selectionGUIManager = FindObjectOfType<SelectionGUIManager>();
        battleManager = FindObjectOfType<BattleManager>();
        battleGUIManager = FindObjectOfType<BattleGUIManager>();
        tutorialManager = FindObjectOfType<TutorialManager>();
        soundManager = FindObjectOfType<SoundManager>();
        panelManager = FindObjectOfType<PanelManager>();
        dataManager = FindObjectOfType<DataManager>();
        documentsManager = FindObjectOfType<DocumentsManager>();
    }
}
