/*
 * Applies or reverts one character's skill effect on a target. A caller adds an Actions component
 * to the target object and calls one of the four methods with the caster's characterId; that
 * method then destroys the component. For each id, the Apply and Remove methods of the same side
 * use identical amounts, so a Remove call cancels what the matching Apply added. The amounts are
 * read from the CharacterInAction and CharacterStats components on the object this component sits
 * on.
 */
using UnityEngine;

public class Actions : MonoBehaviour {
	//Function invoked to apply the stats' change of character.
	public void ApplySupportOnCharacter(int id) {
		switch(id){
			case 0:
				GetComponent<CharacterStats>().AddAttributeAlteration(CharacterStats.AttributesEnum.EnergyAttack, GetComponent<CharacterInAction>().factorAttack);
				break;
			case 1:
				GetComponent<CharacterStats>().AddAttributeAlteration(CharacterStats.AttributesEnum.PhysicAttack, GetComponent<CharacterInAction>().factorAttack);
				break;
			case 2:
				break;
			case 3:
				gameObject.AddComponent<ProfessorProtection>();
				break;
			case 4:
				// The defence bonus is a flat 4 plus GetRelativeDefence of factorMultiple, which
				// Start sets to 0.7.
				GetComponent<CharacterStats>().AddAttributeAlteration(CharacterStats.AttributesEnum.EnergyDefence, 4 + CharacterStats.GetRelativeDefence(GetComponent<CharacterInAction>().factorMultiple));
				break;
			case 5:
				GetComponent<CharacterStats>().AddAttributeAlteration(CharacterStats.AttributesEnum.PhysicDefence, 4 + CharacterStats.GetRelativeDefence(GetComponent<CharacterInAction>().factorMultiple));
				break;
			case 6:
				break;
		}
		// Destroy takes effect at the end of the frame. The shown callers add a fresh Actions
		// component for each call, so one instance does one job.
		Destroy(this);
	}

	//Function invoked to apply the stats' change of enemy.
	public void ApplyAttackOnEnemy(int id) {
		switch(id){
			case 0:
				GetComponent<CharacterStats>().AddAttributeAlteration(CharacterStats.AttributesEnum.EnergyDefence, -CharacterStats.GetRelativeDefence(GetComponent<CharacterInAction>().factorLeader));
				break;
			case 1:
				GetComponent<CharacterStats>().AddAttributeAlteration(CharacterStats.AttributesEnum.PhysicDefence, -CharacterStats.GetRelativeDefence(GetComponent<CharacterInAction>().factorLeader));
				break;
			case 2:
				break;
			case 3:
				break;
			case 4:
				break;
			case 5:
				break;
			case 6:
				GetComponent<CharacterStats>().AddAttributeAlteration(CharacterStats.AttributesEnum.EnergyAttack, GetComponent<CharacterInAction>().factorMedic);
				GetComponent<CharacterStats>().AddAttributeAlteration(CharacterStats.AttributesEnum.PhysicAttack, GetComponent<CharacterInAction>().factorMedic);				
				break;
		}
		Destroy(this);
	}

	//Function invoked to remove the stats' change of enemy.
	public void RemoveAttributesOnEnemies(int id) {
		switch(id){
			case 0:
				GetComponent<CharacterStats>().RemoveAttributeAlteration(CharacterStats.AttributesEnum.EnergyDefence, -CharacterStats.GetRelativeDefence(GetComponent<CharacterInAction>().factorLeader));
				break;
			case 1:
				GetComponent<CharacterStats>().RemoveAttributeAlteration(CharacterStats.AttributesEnum.PhysicDefence, -CharacterStats.GetRelativeDefence(GetComponent<CharacterInAction>().factorLeader));
				break;
			case 2:
				break;
			case 3:
				break;
			case 4:
				break;
			case 5:
				break;
			case 6:
				GetComponent<CharacterStats>().RemoveAttributeAlteration(CharacterStats.AttributesEnum.EnergyAttack, GetComponent<CharacterInAction>().factorMedic);
				GetComponent<CharacterStats>().RemoveAttributeAlteration(CharacterStats.AttributesEnum.PhysicAttack, GetComponent<CharacterInAction>().factorMedic);				
				break;
		}
		Destroy(this);
	}

	//Function invoked to remove the stats' change of character.
	public void RemoveAttributesOnFriends(int id) {
		switch(id){
			case 0:
				GetComponent<CharacterStats>().RemoveAttributeAlteration(CharacterStats.AttributesEnum.EnergyAttack, GetComponent<CharacterInAction>().factorAttack);
				break;
			case 1:
				GetComponent<CharacterStats>().RemoveAttributeAlteration(CharacterStats.AttributesEnum.PhysicAttack, GetComponent<CharacterInAction>().factorAttack);
				break;
			case 2:
				break;
			case 3:
				// Destroying the ProfessorProtection added by id 3 of ApplySupportOnCharacter is
				// how that effect is reverted.
				Destroy(gameObject.GetComponent<ProfessorProtection>());
				break;
			case 4:
				GetComponent<CharacterStats>().RemoveAttributeAlteration(CharacterStats.AttributesEnum.EnergyDefence, 4 + CharacterStats.GetRelativeDefence(GetComponent<CharacterInAction>().factorMultiple));
				break;
			case 5:
				GetComponent<CharacterStats>().RemoveAttributeAlteration(CharacterStats.AttributesEnum.PhysicDefence, 4 + CharacterStats.GetRelativeDefence(GetComponent<CharacterInAction>().factorMultiple));
				break;
			case 6:
				break;
		}
		Destroy(this);
	}
}
