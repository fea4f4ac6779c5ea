using UnityEngine;

public class BattleManager : MonoBehaviour {

	[Header("Consumables' Use")]
	public Equipment playerEquipment;
	public static bool inBattle;
	Vector2 posFinger;
	int itouch;
	public GameObject firstCharacterSelected;
	public GameObject secondCharacterSelected;
	int idFirstCharacterSelected;
	int idSecondCharacterSelected;

	//Adjust camera's size to fit the screen.
	void Awake () {
		GameObject cam = GameObject.FindGameObjectWithTag("MainCamera");
		Vector2 ar = AspectRatio.GetAspectRatio (new Vector2 (Screen.width, Screen.height));
		float a = Mathf.Max (ar.x, ar.y) / Mathf.Min (ar.x, ar.y);
		cam.GetComponent<Camera> ().orthographicSize = 35f/a;
	}

	void Update () {
		//Player's touches
		for(itouch = 0; itouch < Input.touchCount; itouch++) {
			if(Input.GetTouch(itouch).phase == TouchPhase.Began && inBattle){
				posFinger = Camera.main.ScreenToWorldPoint(Input.GetTouch(itouch).position);
				RaycastHit2D hit = Physics2D.Raycast(posFinger, Vector2.zero);

				//Enemy and Friend selection.
				if(hit.collider != null) {
					if(hit.collider.tag == "Friend") {
						SelectCharacterFriend(hit.collider.gameObject);
					}
					
					else if(hit.collider.tag == "Enemy") {
						SelectCharacterEnemy(hit.collider.gameObject);
					}
				} 
				//If the touch was in the UI or not.
				else if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touches[itouch].fingerId)) 
					Debug.Log("UI Element"); 
				else 
					CharactersToNull();
			}
		}
	}

	//Method that controls the actions made by the player when a character is selected.
	public void SelectCharacterFriend(GameObject character){
		Managers.battleGUIManager.SelectPortraitCharacter (character);
		//if it didnt select any character yet, it changes throught a support action.
		if (firstCharacterSelected == null || inBattle == false) {
			idFirstCharacterSelected = character.GetComponent<Character> ().characterId;
			firstCharacterSelected = character;
		} else if (inBattle == true) {
			//if it has selected a friend already, it will apply the stats' change.
			secondCharacterSelected = character;
			idSecondCharacterSelected = secondCharacterSelected.GetComponent<Character> ().characterId;
			if (idSecondCharacterSelected != idFirstCharacterSelected) {
				if (!firstCharacterSelected.GetComponent<CharacterInAction>().isSupportAction)
					firstCharacterSelected.GetComponent<CharacterInAction>().ResetTimersAndPortrait();
				SupportAction ();
				RemoveActions (firstCharacterSelected);
				AssignCharacter ();
				Managers.tutorialManager.TutorialAction (18);
			}
		}		
	}

	//Method that controls the actions made by the player when a character is selected.
	public void SelectCharacterEnemy(GameObject character){
		Managers.battleGUIManager.SelectPortraitCharacter (character);
		if (firstCharacterSelected != null && inBattle) {
			if (firstCharacterSelected.GetComponent<CharacterInAction>().isSupportAction)
				firstCharacterSelected.GetComponent<CharacterInAction>().ResetTimersAndPortrait();
			secondCharacterSelected = character;
			AttackAction ();
			RemoveActions (firstCharacterSelected);
			AssignCharacter ();
			Managers.tutorialManager.TutorialAction (17);		
		}
	}

	//Methos that invoke the method which removes the stats' alterations to the enemy.
	public void RemoveActions(GameObject character){
		if (character.GetComponent<CharacterInAction>().didIApplyAttributeAlteration == true) {
			if(character.GetComponent<CharacterInAction> ().characterTarget != null && character.GetComponent<CharacterInAction> ().characterTarget.GetComponent<Character> ().isFriend() == true)
				RemoveActionOnFriend (character, character.GetComponent<CharacterInAction> ().characterTarget, character.GetComponent<Character> ().characterId);
			else
				RemoveActionOnEnemy (character, character.GetComponent<CharacterInAction> ().characterTarget, character.GetComponent<Character> ().characterId);
			character.GetComponent<CharacterInAction>().didIApplyAttributeAlteration = false;
		}
	}

	//Method that invokes the one who removes the stats on the actual target.
	void RemoveActionOnEnemy(GameObject character, GameObject enemy, int id){
		if (character.GetComponent<CharacterInAction> ().characterTarget != null) {
			Actions action = enemy.AddComponent<Actions> ();
			action.RemoveAttributesOnEnemies (id);
		}
	}

	//Method that invokes the one who removes the stats on the actual target.
	void RemoveActionOnFriend(GameObject character, GameObject friend, int id){
		if (character.GetComponent<CharacterInAction> ().characterTarget != null) {
			Actions action = friend.AddComponent<Actions> ();
			action.RemoveAttributesOnFriends (id);
		}
	}

	//Method that assigns to the selected characters the targets.
	void AssignCharacter(){
		firstCharacterSelected.GetComponent<CharacterInAction> ().iChangedTarget = true;
		//The leader attacking an enemy always targets the enemy in the first position.
		if (firstCharacterSelected.GetComponent<Character> ().isLeader == true &&
			secondCharacterSelected.GetComponent<Character> ().isFriend() == false) {
			foreach (GameObject enemy in Managers.enemiesManager.enemyCharacters) {
				if (enemy.GetComponent<Character> ().actualPosition == 0) {
					firstCharacterSelected.GetComponent<CharacterInAction> ().setCharacterTarget (enemy);
				}
			}			
		} else {
			firstCharacterSelected.GetComponent<CharacterInAction> ().setCharacterTarget (secondCharacterSelected);
		}
		//Clear
		CharactersToNull ();
	}

	//Set the selector variables to their original state.
	public void CharactersToNull(){
		firstCharacterSelected = null;
		secondCharacterSelected = null;
		Managers.battleGUIManager.ClearSelectionInGUI ();
	}

	//Method to change the type of the action with the selected character.
	void SupportAction(){
		firstCharacterSelected.GetComponent<CharacterInAction> ().isSupportAction = true;
	}

	//Method to change the type of the action with the selected character.
	void AttackAction(){
		firstCharacterSelected.GetComponent<CharacterInAction> ().isSupportAction = false;
	}
}
