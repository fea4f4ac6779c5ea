/*
 * CheckAttack multiplies PhysicAttack by damageMultiplierStep whenever it sees the same target
 * again. A different target divides out the accumulated product and becomes the remembered target.
 * With step 1.5, three checks on one target end at 2.25.
 */
using UnityEngine;

public class MetalWarrior : MonoBehaviour {

    [Range(1,2)]
    public float damageMultiplierStep;

    private GameObject oldTarget;

    private float _damageMultiplier = 1;

    public void CheckAttack()
    {
        if (GetComponent<CharacterInAction>().characterTarget == oldTarget)
        {
            GetComponent<CharacterStats>().AddAttributeAlteration(CharacterStats.AttributesEnum.PhysicAttack,damageMultiplierStep);
            _damageMultiplier *= damageMultiplierStep;

        }
        else
        {
            GetComponent<CharacterStats>().RemoveAttributeAlteration(CharacterStats.AttributesEnum.PhysicAttack, _damageMultiplier);
            _damageMultiplier = 1f;
            oldTarget = GetComponent<CharacterInAction>().characterTarget;
        }


    }
	
}
