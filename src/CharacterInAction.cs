using UnityEngine;
using System;
using System.Collections;
using UnityEngine.Events;

public class CharacterInAction : MonoBehaviour {
	[Header("Factors")]
	public float factorMultiple;
	public float factorAttack;
	public float factorMedic;
	public float factorLeader;
	public float factorHealing;
	public float factorAgentHealing;
	
	[Header("Critics")]
	public bool isCritic;
	public float criticFactor;

	[Header("Target")]
	public GameObject characterTarget;
	public GameObject characterTargetBefore;
	public bool isSupportAction;
	public bool isTheMultipleAttackDone;
	
	[Header("Attack")]
	public float attackSpeed;
	public bool checkAction;
	public bool iChangedTarget;
	public bool haveIdoneTheAnimationAttack;
	public AudioClip attackClip;
	
	[Header("Others")]
	public bool didIApplyAttributeAlteration;
	public float lengthAnimation;
	float waitTime;
	int attack;
	Animator anim;
	public UnityEvent OnBeforeAttack;
	public UnityEvent OnAfterAttack;
	GameObject attackEffect;
	GameObject supportEffect;
	GameObject effect;
	float _attackTimer;
	float _idleToAttackTimer;
		
	void Start() {
		//Adjusting special variables of friendly units
		if (GetComponent<Character>().isFriend()) {
			attackEffect = transform.GetChild(0).gameObject;
			supportEffect = transform.GetChild(1).gameObject;
			effect = transform.GetChild(2).gameObject;
		}
		//Adjusting special variables of enemy units
		else {
			attackEffect = transform.GetChild(0).gameObject;
			effect = transform.GetChild(1).gameObject;
			supportEffect = null;
		}

		anim = GetComponent<Animator> ();
		factorMultiple = 0.7f;
		factorAttack = 1.5f;
		criticFactor = 1.5f;
		factorMedic = 0.8f;
		factorLeader = 0.3f;
		factorHealing = 0.15f;
		factorAgentHealing = 0.1f;
	}

	void Update() {
		if (BattleManager.inBattle) {
			//Executes an action
			if (checkAction && GetComponent<AlteredStates> ().isStunned == false) {
				checkAction = false;
				StartCoroutine ("Action");
			}

			//If target is dead, clears the target.
			if (characterTarget != null && characterTarget.GetComponent<CharacterStats>().isDead) {
				setCharacterTarget (null); 
			}

			//If character has a target, starts filling the action bar.
			if (GetComponent<AlteredStates> ().isStunned == false) {
				if (characterTarget != null) {
					FillBarAndAttackOrSupport ();
				} else if (characterTarget == null) {
					ResetTimersAndPortrait (); 
				}
			}
			//Else, returns to null values as if it didnt have target.
			else if (GetComponent<AlteredStates> ().isStunned == true || characterTarget == null) {
			 	ResetTimersAndPortrait ();
			}
		}
	}

	//Method that resets all the time counters.
	public void ResetTimersAndPortrait(){
		GetComponent<CharacterStats> ().portraitAsociated.ResetTimeBar();
		_idleToAttackTimer = 0;
		_attackTimer = 0;
		haveIdoneTheAnimationAttack = false;
	}

	//Fills the action bar, and in case it fill it completely, prepares to attack.
	void FillBarAndAttackOrSupport(){
		attackSpeed = GetAttackSpeed ();
		_attackTimer += Time.deltaTime;

		if (!isSupportAction) {
			attackSpeed = Mathf.Clamp(attackSpeed, 2, 999);

			waitTime = attackSpeed - lengthAnimation;
			_idleToAttackTimer += Time.deltaTime;
			
			if (_idleToAttackTimer >= waitTime && haveIdoneTheAnimationAttack == false && characterTarget != null) {
				characterTargetBefore = characterTarget;
				haveIdoneTheAnimationAttack = true;
				anim.SetTrigger ("Attack");
			}
			
			if (_attackTimer >= attackSpeed) {
				_attackTimer = 0;
				_idleToAttackTimer = 0;
				haveIdoneTheAnimationAttack = false;
			}
			
		} else if (isSupportAction && _attackTimer >= attackSpeed) {
			if (iChangedTarget == true) {
				iChangedTarget = false;
				Action();
			}

			_idleToAttackTimer = 0;
			_attackTimer = 0;
			SupportAnimation ();
		}
		
		GetComponent<CharacterStats>().portraitAsociated.UpdateTimeBar(_attackTimer/attackSpeed);
	}
	
	public void Action(){
		if (GetComponent<CharacterStats> ().isDead == false && characterTarget != null && characterTarget.activeSelf == true) {
			if (isSupportAction) {
				attackSpeed = GetAttackSpeed ();
				if (characterTarget != null) {
					SupportAction (characterTarget, GetComponent<Character> ().characterId);
				}
			} else {
				attackSpeed = GetAttackSpeed ();
				if (characterTarget != null) {
					AttackAction(characterTarget, GetComponent<Character>().characterId);
				}
			}
		} 
		else
			setCharacterTarget (null); 
	}

	//In case the character has a multiple attack, it instances an effect per enemy.
	//If not, it only calls for it 1 time on the character.
	public void ThrowEffect(){
		if (GetComponent<CharacterStats> ().hasMultipleAttack == true) {
			if (!GetComponent<CharacterStats> ().isDead) {
				for (int i = 0; i < Managers.enemiesManager.enemyCharacters.Count; i++) {
					effect.transform.GetChild (i).GetComponent<Effect> ().multipleAttack = true;
					effect.transform.GetChild (i).GetComponent<Effect> ().myTarget 
						= Managers.enemiesManager.enemyCharacters[i];
					effect.transform.GetChild (i).gameObject.SetActive (true);
				}
				Managers.soundManager.PlayClip(attackClip);
			}
		} else if(!GetComponent<CharacterStats> ().isDead && characterTargetBefore != null && characterTargetBefore.activeSelf == true) {
			effect.GetComponent<Effect> ().myTarget = characterTargetBefore;
			effect.SetActive (true);
			Managers.soundManager.PlayClip(attackClip);
		}
	}
	
	//Method that implements the hurting action to the enemy, in succession of his deffence and the kind of attack being done to him.
	//First the check for a mis to prevent attacking a untargetable person.
	//Then it does the critic calcule to add damage.
	//After that it chencks for a multiple attack or not.
	//Finally, it invokes the unityevent to do a action when it attacks.
	public void AttackToMyEnemy(GameObject target) {
		CharacterStats character = GetComponent<CharacterStats>();
		OnBeforeAttack.Invoke();
		attack = character.GetAttackValue();
		if (character.isDead == false) {
			if (target != null && UnityEngine.Random.value > 1f - target.
				GetComponent<CharacterStats>().characterAttributes[(int)CharacterStats.AttributesEnum.Dodge]/100f) {
				Managers.battleGUIManager.CreateMissBattleNum(GetComponent<CharacterStats>().damageType, target);
			} else {
				isCritic = UnityEngine.Random.value > 1f - character.characterAttributes[(int)CharacterStats.AttributesEnum.Critic]/100f;
				int _attack = (isCritic)?CharacterStats.Round(attack*criticFactor):attack;
				//If it changed the target after the attack was sent, it changes it.
				if (iChangedTarget == true && characterTargetBefore == characterTarget) {
					iChangedTarget = false;
					AttackAction(target, GetComponent<Character>().characterId);
				}
				if (GetComponent<Agent> () != null)
					GetComponent<Agent>().CheckCritic();
				//Does the damage instance.
				if (character.hasMultipleAttack == true) {
					int i = target.GetComponentInParent<Character> ().actualPosition;
					attackEffect.transform.GetChild(i).transform.position = new Vector2 (target.transform.localPosition.x,
						target.transform.localPosition.y + 5);
					attackEffect.transform.GetChild (i).gameObject.SetActive (true);
					target.GetComponentInParent<CharacterStats> ().TakeDamage (_attack, character.damageType, gameObject, isCritic);
					StartCoroutine ("EffectsMultiple", i);
				} else if (!character.hasMultipleAttack && characterTarget != null) {
					attackEffect.transform.position = new Vector2 (target.GetComponentInParent<Transform> ().position.x,
						target.GetComponentInParent<Transform> ().position.y + 5);
					attackEffect.SetActive (true);
					StartCoroutine ("Effects");
					target.GetComponentInParent<CharacterStats> ().TakeDamage (_attack, character.damageType, gameObject, isCritic);
				} else if (!character.hasMultipleAttack && characterTarget == null) {
					setCharacterTarget (null);
					if (GetComponent<EnemyIA> () != null)
						GetComponent<EnemyIA> ().GetTarget ();
				}
				if (GetComponent<AttackAbility> () != null)
					GetComponent<AttackAbility> ().DoAbility (target);
				OnAfterAttack.Invoke();
			}
		}
	}

	//Method to lower the effect times for not multiple attacks.
	IEnumerator Effects() {
		yield return new WaitForSeconds(1.0f);
		attackEffect.SetActive(false);
		if (supportEffect != null)
			supportEffect.SetActive(false);
	}
	
	//Method to lower the effect times for multiple attacks.
	IEnumerator EffectsMultiple(int i) {			
		yield return new WaitForSeconds(1.0f);
		attackEffect.transform.GetChild (i).gameObject.SetActive(false);
	}

	//Method to translate the animation states to idle, in the case that are in a split attack cycle.
	public void RestoreEffects(){
		if (GetComponent<CharacterStats> ().hasMultipleAttack) {
			for (int i = 0; i < 4; i++) {
				attackEffect.transform.GetChild (i).gameObject.SetActive (false);
			}
		} else {
			attackEffect.SetActive (false);
			supportEffect.SetActive (false);
		}
	}

	void SupportAction(GameObject friend, int id) {
		Actions action = friend.AddComponent<Actions> ();
		action.ApplySupportOnCharacter (id);
		didIApplyAttributeAlteration = true;
	}

	void AttackAction(GameObject enemy, int id) {
		Actions action = enemy.AddComponent<Actions> ();
		action.ApplyAttackOnEnemy (id);
		didIApplyAttributeAlteration = true;
	}
	
	public float GetAttackSpeed () {
		return GetComponent<CharacterStats> ().characterAttributes[(int)CharacterStats.AttributesEnum.AttackSpeed];
	}
	
	public void setCharacterTarget(GameObject target) {
		characterTarget = target;
		if (target != null) {
			GetComponent<CharacterStats>().portraitAsociated.SetTargetImg(target.GetComponent<Character>());
		} else {
			GetComponent<CharacterStats>().portraitAsociated.HideTargetImg();
			didIApplyAttributeAlteration = false;
		}
	}

	// Invoked by animations.
	public void WalkToIdle(){
		anim.SetTrigger ("Idle");
	}

	// Invoked by animations.		
	public void AnyStateToIdle(){
		anim.SetTrigger ("Idle2");
	}
	
	//Method invoked when normal support action is done
	void SupportAnimation() {
		Managers.soundManager.PlayClip(SoundManager.SoundEnum.Support);
		anim.SetTrigger ("Support");
		supportEffect.transform.position = new Vector2 (characterTarget.transform.position.x,
		                                               characterTarget.transform.position.y + 5);
		supportEffect.SetActive (true);
		StartCoroutine ("Effects");
	}

	// Invoked by animations.	
	public void Walking(){
		anim.SetTrigger ("Walking");
	}

	// Invoked by animations.	
	public void Walking2(){
		anim.SetTrigger ("Walking2");
	}

	//Method for the skill of the paramedic, that adds health to the targeted friend.
	public void ParamedicFunction(){
		if(characterTarget != null)
			characterTarget.GetComponent<CharacterStats>().AddPercentageHealth(factorHealing);
	}

	//Method for the skill of the agent, that adds health to the caster.
	public void AgentSupportFunction(){
		GetComponent<CharacterStats>().AddPercentageHealth(factorAgentHealing);
	}
}
