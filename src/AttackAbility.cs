/*
 * Applies an attacker's extra effects to the target passed to DoAbility. Stun, poison and curse
 * are each rolled independently through the target's AlteredStates. Neighbours of the target in
 * positions 0–4 can also take damage. The attribute modifiers are placed on the current target and
 * remembered in _oldTarget. CheckModifyAttributes applies them once for each new target, and
 * CheckOldTarget removes them when the attacker's target no longer matches. Defence attributes
 * change by a level-scaled whole amount, and every other attribute changes by a multiplier.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackAbility : MonoBehaviour
{

    /// <summary>
    /// Pairs an attribute with the factor that ApplyModifiers uses. For most attributes the factor
    /// is a multiplier. For the two defence attributes it is a per-level defence rate.
    /// </summary>
    [System.Serializable]
    public class AlteredAttribute
    {
        public CharacterStats.AttributesEnum attribute;
        public float factor = 1;

    }

    [Header("Stunning")]
    public bool canStun;
    [Range(0, 1)]
    public float stunProbability;
    public float stunTime;

    [Header("Poison")]
    public bool canPoison;

    [Range(0, 1)]
    public float poisonProbability;
    public float poisonTime;
    public float poisonDamageFactor = 1;

    [Header("Curse")]
    public bool canCurse;
    [Range(0, 1)]
    public float curseProbability;
    public float curseTime;

    [Header("AttackAdyacents")]
    public bool canAttackAdyacents;

    [Header("Attributes modifiers")]
    public bool modifyAttributes;
    public List<AlteredAttribute> attributes;

    /// <summary>
    /// Target that currently carries this ability's attribute modifiers, or null when none are
    /// applied. RemoveModifiers reverses them on this object.
    /// </summary>
    private GameObject _oldTarget;

    public void DoAbility(GameObject target)
    {
        if (target == null)
            return;

        // The stun roll is skipped on a target that is already stunned, so stun time does not
        // restack. Poison and curse refresh an active state instead of skipping it.
        if (canStun && !target.GetComponent<AlteredStates>().isStunned && (Random.value <= stunProbability))
        {
            target.GetComponent<AlteredStates>().StunCharacter(stunTime);
        }

        if (canPoison && Random.value <= poisonProbability)
        {
            if (target.GetComponent<AlteredStates>().isPoisoned)
            {
                // Poison damage grows with level. At level 5 with factor 1 it is (int)(1 + 5) = 6,
                // and the int cast truncates any fraction.
                target.GetComponent<AlteredStates>().RefreshPosion(poisonTime, (int)(1 + Managers.gameManager.currentLevel * poisonDamageFactor));
            }
            else
            {
                target.GetComponent<AlteredStates>().PosionCharacter(poisonTime, (int)(1 + Managers.gameManager.currentLevel * poisonDamageFactor));
            }
        }

        if (canCurse && Random.value <= curseProbability)
        {
            if (target.GetComponent<AlteredStates>().isDamned)
                target.GetComponent<AlteredStates>().RefreshCurse(curseTime);
            else
                target.GetComponent<AlteredStates>().CurseCharacter(curseTime);
        }

        if (canAttackAdyacents)
        {
            // This is the negation of the attacker's side. An enemy attacker (isFriend false)
            // yields true, so neighbours are looked up among the friends.
            var targetIsFriend = !GetComponent<Character>().isFriend();
            var n = target.GetComponent<Character>().actualPosition;
            // Positions run from 0 to 4, so the two ends have one neighbour each. A target at 2
            // also hits 1 and 3. Empty positions are skipped in AttackAdyacentTarget.
            if (n == 0)
                AttackAdyacentTarget(1, targetIsFriend);
            else
                if (n == 4)
                AttackAdyacentTarget(3, targetIsFriend);
            else
            {
                AttackAdyacentTarget(n + 1, targetIsFriend);
                AttackAdyacentTarget(n - 1, targetIsFriend);
            }
        }

        // Modifiers apply only when the struck object is this character's current target, never to
        // neighbours hit above.
        if (modifyAttributes && target == GetComponent<CharacterInAction>().characterTarget)
        {
            CheckModifyAttributes(target);
        }
    }

    /// <summary>
    /// Neighbour hits use this character's full attack value with the non-critical flag. Each
    /// neighbour's TakeDamage then applies its own defence.
    /// </summary>
    private void AttackAdyacentTarget(int n, bool targetIsFriend)
    {
        var characterStats = GetComponent<CharacterStats>();
        if (targetIsFriend)
        {
            if (Managers.friendsManager.GetFriendInPosition(n) != null)
                Managers.friendsManager.GetFriendInPosition(n).GetComponent<CharacterStats>().TakeDamage(characterStats.GetAttackValue(), characterStats.damageType, gameObject, false);

        }
        else
        {
            if (Managers.enemiesManager.GetEnemyInPosition(n) != null)
                Managers.enemiesManager.GetEnemyInPosition(n).GetComponent<CharacterStats>().TakeDamage(characterStats.GetAttackValue(), characterStats.damageType, gameObject, false);

        }
    }

    public void CheckModifyAttributes(GameObject target)
    {
        // Applying only when the target changes keeps repeated hits on one target from stacking
        // the modifiers.
        if (_oldTarget != target)
        {
            _oldTarget = target;
            ApplyModifiers();
        }
    }

    /// <summary>
    /// Called when retargeting. RemoveModifiers clears _oldTarget, which lets the next hit on the
    /// new target apply the modifiers again.
    /// </summary>
    public void CheckOldTarget()
    {
        GameObject currentTarget = GetComponent<CharacterInAction>().characterTarget;
        if (_oldTarget != currentTarget)
        {
            RemoveModifiers();
        }

    }

    public void ApplyModifiers()
    {
        if (_oldTarget != null)
        {
            CharacterStats oldTargetCharacterStats = _oldTarget.GetComponent<CharacterStats>();

            foreach (AlteredAttribute alterAttribute in attributes)
            {

                // Defence attributes take a flat amount scaled by the current level through
                // GetRelativeDefence. All other attributes take the factor as a multiplier.
                if (alterAttribute.attribute == CharacterStats.AttributesEnum.PhysicDefence || alterAttribute.attribute == CharacterStats.AttributesEnum.EnergyDefence)
                {
                    oldTargetCharacterStats.AddAttributeAlteration(alterAttribute.attribute, CharacterStats.GetRelativeDefence(alterAttribute.factor));
                }
                else
                {
                    oldTargetCharacterStats.AddAttributeAlteration(alterAttribute.attribute, alterAttribute.factor);
                }
            }

        }
    }

    public void RemoveModifiers()
    {
        if (_oldTarget != null)
        {
            CharacterStats oldTargetCharacterStats = _oldTarget.GetComponent<CharacterStats>();

            foreach (AlteredAttribute alterAttribute in attributes)
            {

                // Mirrors ApplyModifiers branch by branch: it subtracts the defence amounts and
                // divides out the multipliers.
                if (alterAttribute.attribute == CharacterStats.AttributesEnum.PhysicDefence || alterAttribute.attribute == CharacterStats.AttributesEnum.EnergyDefence)
                {
                    oldTargetCharacterStats.RemoveAttributeAlteration(alterAttribute.attribute, CharacterStats.GetRelativeDefence(alterAttribute.factor));
                }
                else
                {
                    oldTargetCharacterStats.RemoveAttributeAlteration(alterAttribute.attribute, alterAttribute.factor);
                }
            }
            // Clearing the reference makes a second call do nothing.
            _oldTarget = null;
        }
    }
}
