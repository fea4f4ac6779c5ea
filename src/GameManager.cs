/*
 * Moves a run of the game through its phases (leader and escort selection, battle, equipment, game
 * over) and calls the other managers through the static Managers holder. Start reads the
 * "Continue" PlayerPref. Zero starts a new game with tutorial, music and the opening document,
 * while any other value loads saved data and goes straight to ChangeToBattlePhase. BattleFinished
 * ends a battle and, after a three-second Invoke delay, opens the full-version panel, the merchant
 * panel or the final story. Pausing and speed changes both write Time.timeScale, so whichever runs
 * last sets the speed.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// In a lite build, once currentLevel reaches liteLevel, BattleFinished shows the full-version
	/// panel instead of the merchant panel.
	/// </summary>
	public static bool isLite;
	public static int liteLevel = 5;
	/// <summary>
	/// BattleFinished launches the final story when currentLevel equals this, and LevelRatio
	/// divides by it.
	/// </summary>
	public static int numLevels = 40;

	[Header("Game Info")]
	public GamePhase phase;
	public int currentLevel;
	public bool gamePaused;
	public Difficulty difficulty;
	public float gameSpeed = 1f;

	/// <summary>
	/// Picks leader 0 and escorts 2, 3 and 4 without the selection screens. Phase is set to
	/// EscortSelection first so that ChangeToBattlePhase runs its friend-setup branch.
	/// </summary>
	public void SkipSelection() {
		phase = GamePhase.EscortSelection;
		Managers.selectionManager.leaderId = 0;
		Managers.selectionManager.scortIds = new int[] {2,3,4};
		ChangeToBattlePhase ();
	}
	void Start () {

		if (PlayerPrefs.GetInt ( "Continue") == 0){
			if (PlayerPrefs.GetInt ("SkipTutorial") == 0){
				Managers.tutorialManager.StartTutorial();
			}
			if (phase == GamePhase.LeaderSelection){

				Managers.soundManager.PlayTransitionMusic( SoundManager.MusicEnum.SelectionMusic, true);
				Managers.documentsManager.ShowDocumentsPanel(true);
				Managers.documentsManager.WriteDocument(0);
		
			}

			Managers.panelManager.PlayTransitionImg();
		

		}else{
			
			// A value of 1 loads "GameData"; any other nonzero value loads "GameDataAux".
			if (PlayerPrefs.GetInt ("Continue") == 1)
				Managers.dataManager.LoadGame("GameData");
			else
				Managers.dataManager.LoadGame("GameDataAux");
			
			// Set before ChangeToBattlePhase so the saved party is created there. scortIds must
			// already hold at least three entries, since they are written by index.
			phase = GamePhase.EscortSelection;
			
			currentLevel = Managers.dataManager.gameData.level;
			Managers.inventoryManager.coins = Managers.dataManager.gameData.coins;
				
			// charactersSelected holds the leader at index 0, followed by the three escorts at
			// indexes 1 to 3.
			Managers.selectionManager.leaderId = Managers.dataManager.gameData.charactersSelected[0];
			for (int i = 0; i < 3; i++){
				Managers.selectionManager.scortIds[i] = Managers.dataManager.gameData.charactersSelected[i+1];
			}
			ChangeToBattlePhase ();
		}
	}
	/// <summary>
	/// Writes Time.timeScale directly (0 or 1) and leaves gameSpeed untouched. Audio sources are
	/// paused or resumed to match.
	/// </summary>
	public void PauseGame(bool pause){
		if (pause)
			Time.timeScale = 0;
		else
			Time.timeScale = 1;

	
		if (pause)
			Managers.soundManager.PauseAudioSources();
		else
			Managers.soundManager.ResumeAudioSources();
	}
	public void IncreaseLevel(){
		currentLevel++;
	}
	/// <summary>
	/// Progress through the campaign as a fraction; for example, level 10 of 40 gives 0.25.
	/// </summary>
	public float LevelRatio(){
		return (float)currentLevel/(float)numLevels;
	}
	/// <summary>
	/// Returns 0.25, 0.5 or 0.75 for Easy, Normal and Hard. Any value outside those three gives 1.
	/// </summary>
	public float GetDifficultyIAValue(){

		switch(difficulty){
		case Difficulty.Easy:
			return 0.25f;
		case Difficulty.Normal:
			return 0.50f;
		case Difficulty.Hard:
			return 0.75f;
		default:
			return 1;
		}
	}
	public void ChangeToLeaderSelectionPhase(){
		phase = GamePhase.LeaderSelection;
		Managers.selectionGUIManager.PrepareSelectionInterface ();
		Managers.selectionGUIManager.changeChooseText(Managers.dataManager.textsData.GetSelectionGUITexts().chooseLeader);
	}
	public void ChangeToScortSelectionPhase(){
		phase = GamePhase.EscortSelection;
		Managers.selectionGUIManager.PrepareSelectionInterface ();
		Managers.selectionGUIManager.changeChooseText(Managers.dataManager.textsData.GetSelectionGUITexts().chooseCompanions);
	}
	/// <summary>
	/// Sets up a battle from whichever phase it is called in. Only EscortSelection creates the
	/// friends, picks shop candidates and hides the selection GUI. On a new game it then saves; on
	/// a continued game it restores items from the save instead.
	/// </summary>
	public void ChangeToBattlePhase(){
	

		switch (phase) {

		case GamePhase.LeaderSelection:
			break;
		
		case GamePhase.EscortSelection:
			Managers.friendsManager.InstantiateFriends();
			Managers.friendsManager.PrepareFriendsToBattle();
			Managers.inventoryGUIManager.UpdateCharacterImgOptions();
			Managers.inventoryManager.currentShop.StablishCandidatesItems();
				
			Managers.selectionGUIManager.ShowSelectionGUI(false);

			// On a new game this writes the freshly chosen party as the first save. Continued
			// games reload their items through LoadItems instead.
			if (PlayerPrefs.GetInt("Continue")== 0)
				Managers.dataManager.SaveGame("GameData");

			if (PlayerPrefs.GetInt("Continue")!= 0)
				LoadItems();

			Managers.tutorialManager.HideTutorialBox();
			break;
			
		default:
			break;
		}

		GameObject.FindObjectOfType<BgGenerator>().ChangeBackground();
		Managers.friendsManager.UpdateFriendsOriginalAttributes ();

		Managers.battleGUIManager.PrepareBattleGUI ();
		// Level 1 uses its own enemy set; every other level uses the general spawner.
		if (Managers.gameManager.currentLevel == 1)
				Managers.enemiesManager.InstantiateFirstLevelEnemies ();
		else
				Managers.enemiesManager.InstantiateEnemies();
		Managers.battleGUIManager.UpdateEnemyPortraits();
		Managers.battleGUIManager.FillConsumablesSlots ();
		Managers.battleGUIManager.ShowBattleGUI (true);

		Managers.soundManager.ChangeClipMusic (SoundManager.MusicEnum.BattleMusic);
		Managers.soundManager.PlayTransitionMusic (SoundManager.MusicEnum.BattleMusic, true);
		CheckStory ();
		// Friends are not moved here while a document, such as one opened by CheckStory, is
		// showing.
		if (!Managers.documentsManager.DocumentsActivated())
			Managers.friendsManager.MoveFriends();

		// Phase becomes Battle only after setup, so every step above still sees the previous
		// phase.
		phase = GamePhase.Battle;

		Managers.panelManager.PlayTransitionImg();
	}
	public void ChangeToEquipmentPhase(){
		// Coins, shop refill and GUI swap happen only when coming from Battle. From any other
		// phase this only sets Equipment and plays the transition.
		if (phase == GamePhase.Battle){

			Managers.inventoryManager.AddCoinsWon ();
			Managers.inventoryManager.currentShop.FillShop ();
			Managers.inventoryManager.UpdateRerollPrice ();
			Managers.inventoryManager.UpdateSaveGamePrice();

			Managers.inventoryGUIManager.PrepareInventoryInterface ();
			
			Managers.battleGUIManager.ShowBattleGUI (false);
			Managers.inventoryGUIManager.ShowEquipmentPhaseGUI (true);

			Managers.tutorialManager.StartTutorialStep(23);
		}
		phase = GamePhase.Equipment;
			
		Managers.panelManager.PlayTransitionImg();

	}


	[ContextMenu("Finish battle")]
	public void BattleFinished(){

	

		// Each branch restores the friends, then delays its panel by three seconds with Invoke.
		// Invoke looks the method up by its string name, and its delay counts in scaled time, so
		// at 3x speed the panel comes sooner.
		if (isLite && currentLevel >= liteLevel){
			Managers.friendsManager.RestoreFriends();
			Invoke("LaunchFullVersionPanel", 3);
		}
		else if (currentLevel != numLevels){
			Managers.friendsManager.RestoreFriends();
			Invoke("LaunchMerchantPanel", 3);
		}else {
			Managers.friendsManager.RestoreFriends();
			Invoke ("LaunchFinalStory", 3);
		}

		Managers.soundManager.PlayClip (SoundManager.SoundEnum.Walking);


		// Cleared at once, before the delayed panel appears.
		BattleManager.inBattle = false;

		
		
	}
	void LaunchFullVersionPanel(){

		Managers.panelManager.ShowFullVersionPanel(true);
		Managers.soundManager.ChangeClipMusic (SoundManager.MusicEnum.EquipmentMusic);
		Managers.soundManager.PlayTransitionMusic(SoundManager.MusicEnum.EquipmentMusic,true);
		Managers.soundManager.PlayClip (SoundManager.SoundEnum.Win);
		SetGameSpeed (1);
	}
	void LaunchMerchantPanel(){
		Managers.soundManager.ChangeClipMusic (SoundManager.MusicEnum.EquipmentMusic);
		Managers.soundManager.PlayTransitionMusic (SoundManager.MusicEnum.EquipmentMusic, true);
		Managers.soundManager.PlayClip (SoundManager.SoundEnum.Win);
		Managers.panelManager.PrepareMerchantPanel();
		Managers.panelManager.ShowMerchantPanel (true);
		SetGameSpeed (1);

		Managers.battleGUIManager.RestoreToggleButtons ();

		Managers.tutorialManager.StartTutorialStep (22);
	}


	[ContextMenu("Game over")]
	public void GameOver(){
		BattleManager.inBattle = false;
		Managers.soundManager.NoMusic ();
		Managers.soundManager.PlayClip (SoundManager.SoundEnum.GameOver);
		Managers.panelManager.ShowGameOverPanel();
		SetGameSpeed (1);
		phase = GamePhase.GameOver;
	}


	/// <summary>
	/// Rebuilds the player's inventory and equipment and the four friends' equipment from the
	/// loaded save. Each container is cleared first, and each item is fetched by id, restored with
	/// LoadItem and placed at its saved slot. This needs friendCharacters to already hold at least
	/// four entries.
	/// </summary>
	void LoadItems()
	{
		Inventory inventory = GameObject.FindGameObjectWithTag ("Player").GetComponent<Inventory> ();
		inventory.ClearInventory ();

		foreach (ItemData itemData in Managers.dataManager.gameData.inventory) {

			Item item = DataBases.itemDatabase.GetItemById(itemData.id);
			LoadItem (item, itemData);
		
			inventory.AddItemToIndex (item, itemData.pos);
		}

		//The player
		Equipment equipment = GameObject.FindGameObjectWithTag ("Player").GetComponent<Equipment> ();
		equipment.ClearEquipment ();
		foreach (ItemData itemData in Managers.dataManager.gameData.playerEquipment) {

			Item item = DataBases.itemDatabase.GetItemById(itemData.id);
			LoadItem (item, itemData);

			equipment.EquipItemInIndex(item, itemData.pos);
		}
		//Friends
		for (int i = 0; i < 4; i++) {
			Equipment friendEquip = Managers.friendsManager.friendCharacters[i].GetComponent<Equipment>();
			friendEquip.ClearEquipment();
			foreach (ItemData itemData in Managers.dataManager.gameData.charactersEquipment[i]) {
				
				Item item= DataBases.itemDatabase.GetItemById(itemData.id);
				LoadItem(item, itemData);					
				
				friendEquip.EquipItemInIndex(item, itemData.pos);
				
			}
			
		}

	}

	/// <summary>
	/// Applies the saved attributes, level and quality, then recomputes the value from the level
	/// and scales it by the shop buy factor.
	/// </summary>
	void LoadItem(Item item, ItemData itemData){
		item.SetAttributes(itemData.attributes);
		item.stats.level = itemData.level;
		item.stats.quality = itemData.quality;
		item.SetValueByLevel (Managers.inventoryManager.coinsItemPerLevel);
		item.stats.value= (int)(item.stats.value * Shop.buyFactor);//no se tiene en cuenta la mejora de tienda
	}

	/// <summary>
	/// Levels 11, 21 and 31 open story documents 1, 2 and 3; other levels show nothing.
	/// </summary>
	void CheckStory(){
		switch (currentLevel) {
		case 11:
			Managers.documentsManager.ShowDocumentsPanel(true);
			Managers.documentsManager.WriteDocument(1);
			break;
		case 21:
			Managers.documentsManager.ShowDocumentsPanel(true);
			Managers.documentsManager.WriteDocument(2);
			break;
		case 31:
			Managers.documentsManager.ShowDocumentsPanel(true);
			Managers.documentsManager.WriteDocument(3);
			break;
		default:
			break;

		}
	}

	void LaunchFinalStory()
	{
		Managers.documentsManager.ShowDocumentsPanel (true);
		Managers.documentsManager.WriteDocument (4);
		Managers.soundManager.PlayTransitionMusic (SoundManager.MusicEnum.SelectionMusic, true);
		SetGameSpeed (1);
	
	}

	/// <summary>
	/// Switches 1x to 3x; any speed other than exactly 1 goes back to 1.
	/// </summary>
	public void TurnGameSpeed(){
		
		int newSpeed = (gameSpeed == 1 ? 3 : 1);
		
		SetGameSpeed (newSpeed);
	}

	/// <summary>
	/// Also used to reset speed to 1 when the post-battle panels, final story or game over appear.
	/// </summary>
	public void SetGameSpeed(float speed){
		gameSpeed = speed;
		Time.timeScale = gameSpeed;
	}

	public enum GamePhase{ LeaderSelection, EscortSelection, Battle, Equipment, GameOver};
	public enum Difficulty {Easy, Normal, Hard};

}
