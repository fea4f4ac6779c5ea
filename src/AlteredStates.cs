/*
 * Tracks timed status conditions on a character and mirrors each one on the character's portrait.
 * The conditions are stun, invincibility, curse and poison; there are also flags for consumable
 * use and altered attributes. Each condition's start method sets a timer and a flag. Update counts
 * the active timers down by frame time and calls the matching removal at zero. RestoreCharacter
 * clears every active condition at once.
 */
using UnityEngine;

public class AlteredStates : MonoBehaviour {

	public bool isStunned;
	public bool isInvincible;
	public bool isDamned;
	public bool isPoisoned;
	public bool usingConsumable;
	public bool improved;
	public bool reduced;

	float _stunTimer;
	float _invincibleTimer;
	float _damnTimer;
	float _poisonTimer;
	float _poisonStepTimer;

	int _poisonDamage;
    /// <summary>
    /// Poison deals _poisonDamage as pure damage every poisonStepTime seconds; 30 seconds with a
    /// step of 3 gives about ten ticks.
    /// </summary>
    public float poisonStepTime = 3;

	void Update ()
    {
		if (isStunned) {
			_stunTimer -= Time.deltaTime;
			if (_stunTimer <= 0) {
				RecoverFromStun ();
			}
		}
		if (isInvincible) {
			_invincibleTimer -= Time.deltaTime;
			if (_invincibleTimer <= 0) {
				RemoveInvencibility ();
			}
		}
		if (isDamned) {
			_damnTimer -= Time.deltaTime;
			if (_damnTimer <= 0) {
				RemoveCurse ();
			}
		}
		if (isPoisoned) {
			_poisonTimer -= Time.deltaTime;
			_poisonStepTimer -= Time.deltaTime;
			if (_poisonTimer <= 0) {
				RemovePoison ();
			}
			// This check runs in the same frame as RemovePoison, so a tick that falls due as the
			// poison ends still lands.
			if (_poisonStepTimer <= 0) {
				GetComponent<CharacterStats> ().TakeDamage (_poisonDamage, CharacterStats.DamageType.Pure,null,false);
				_poisonStepTimer = poisonStepTime;
			}
		}
	}
    
    /// <summary>
    /// Restores the character from all alterations
    /// This method is used in Revive function
    /// </summary>
    public void RestoreCharacter()
    {
        if (isStunned)
            RecoverFromStun();
        if (isPoisoned)
            RemovePoison();
        if (isInvincible)
            RemoveInvencibility();
        if (isDamned)
            RemoveCurse();
    }

	public void StunCharacter(float time)
    {
		// Stunning a character that is already stunned replaces the remaining time rather than
		// adding to it.
		_stunTimer = time;
		TurnStateInPortrait (StatesEnum.Stunned, true);
		// A coroutine stopped by its string name is only stopped if it was started by that same
		// name on CharacterInAction.
		GetComponent<CharacterInAction> ().StopCoroutine ("FillAttackSpeed");
        GetComponent<CharacterStats>().portraitAsociated.ResetTimeBar();
        GetComponent<CharacterInAction>().haveIdoneTheAnimationAttack = false;
		GetComponent<CharacterInAction> ().AnyStateToIdle ();
		isStunned = true;
	}

	public void RecoverFromStun()
    {
		_stunTimer = 0;
		TurnStateInPortrait (StatesEnum.Stunned, false);
		isStunned = false;
	}

	public void MakeInvincible(float time)
    {
		_invincibleTimer = time;
		TurnStateInPortrait (StatesEnum.Invincible, true);
		isInvincible = true;
	}

	public void RemoveInvencibility()
    {
		_invincibleTimer = 0;
		TurnStateInPortrait (StatesEnum.Invincible, false);
		isInvincible = false;
	}

	public void CurseCharacter(float time)
    {
		CharacterStats stats = GetComponent<CharacterStats> ();
		// The curse multiplies the attacks, critic and dodge by 0.9 and attack speed by 1.1, and
		// lowers both defences by GetRelativeDefence(0.1).
		stats.AddAttributeAlteration (CharacterStats.AttributesEnum.PhysicAttack, 0.9f);
		stats.AddAttributeAlteration (CharacterStats.AttributesEnum.EnergyAttack, 0.9f);
		stats.AddAttributeAlteration (CharacterStats.AttributesEnum.PhysicDefence, -CharacterStats.GetRelativeDefence(0.1f));
		stats.AddAttributeAlteration (CharacterStats.AttributesEnum.EnergyDefence, -CharacterStats.GetRelativeDefence(0.1f));
		stats.AddAttributeAlteration (CharacterStats.AttributesEnum.AttackSpeed, 1.1f);
		stats.AddAttributeAlteration (CharacterStats.AttributesEnum.Critic, 0.9f);
		stats.AddAttributeAlteration (CharacterStats.AttributesEnum.Dodge, 0.9f);
		_damnTimer = time;
		TurnStateInPortrait (StatesEnum.Damned, true);
		isDamned = true;
	}

	/// <summary>
	/// Only resets the timer; the attribute changes are not added again.
	/// </summary>
	public void RefreshCurse(float time)
    {
		_damnTimer = time;
	}

	public void RemoveCurse()
    {
		CharacterStats stats = GetComponent<CharacterStats> ();
		stats.RemoveAttributeAlteration (CharacterStats.AttributesEnum.PhysicAttack, 0.9f);
		stats.RemoveAttributeAlteration (CharacterStats.AttributesEnum.EnergyAttack, 0.9f);
		// RemoveCurse passes the same values the curse added. GetRelativeDefence is called again
		// here, so it must return the same value as at curse time for the removal to match.
		stats.RemoveAttributeAlteration (CharacterStats.AttributesEnum.PhysicDefence, -CharacterStats.GetRelativeDefence(0.1f));
		stats.RemoveAttributeAlteration (CharacterStats.AttributesEnum.EnergyDefence, -CharacterStats.GetRelativeDefence(0.1f));
		stats.RemoveAttributeAlteration (CharacterStats.AttributesEnum.AttackSpeed, 1.1f);
		stats.RemoveAttributeAlteration (CharacterStats.AttributesEnum.Critic, 0.9f);
		stats.RemoveAttributeAlteration (CharacterStats.AttributesEnum.Dodge, 0.9f);
		_damnTimer = 0;
		TurnStateInPortrait (StatesEnum.Damned, false);
		isDamned = false;
	}

	public void PosionCharacter(float time, int damage)
    {
		_poisonDamage = damage;
		_poisonTimer = time;
		_poisonStepTimer = poisonStepTime;
		TurnStateInPortrait (StatesEnum.Poisoned, true);
		isPoisoned = true;
	}

	public void RefreshPosion(float time, int damage)
    {
		// Keeps the stronger poison by time times damage. For example, current 10 s × 5 = 50 loses
		// to new 6 s × 10 = 60, so both values are replaced. The step timer is left as it is.
		if (time * damage > _poisonTimer * _poisonDamage) {
			_poisonTimer = time;
			_poisonDamage = damage;
		}
	}

	public void RemovePoison()
    {
		_poisonTimer = 0;
		TurnStateInPortrait (StatesEnum.Poisoned, false);
		isPoisoned = false;
	}

	public enum StatesEnum{ Stunned, Invincible, Damned, Poisoned,UsingConsumable, AttributesImproved, AttributesReduced };
	
	public void TurnStateInPortrait(StatesEnum state, bool on)
    {
		// Needs a CharacterStats with portraitAsociated set on the same object.
		GetComponent<CharacterStats> ().portraitAsociated.TurnStateImg (state, on);
	}

	public void TurnUsingConsumable(bool on)
    {
		usingConsumable = on;
		TurnStateInPortrait (StatesEnum.UsingConsumable, on);
	}

	public void CheckAttributes ()
    {		
		// Both flags are recomputed from CharacterStats, so a portrait can show improved and
		// reduced at once.
		TurnStateInPortrait (StatesEnum.AttributesImproved, GetComponent<CharacterStats> ().IsAnyAtributteImproved ());
		TurnStateInPortrait (StatesEnum.AttributesReduced,GetComponent<CharacterStats> ().IsAnyAtributteReduced ());
	}
}
