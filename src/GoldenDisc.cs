/*
 * IncreaseDamage multiplies EnergyAttack by damageFactor, and CharacterStats calls it on every
 * energy hit taken. RestoreDamage divides out the product accumulated since the last restore.
 */
using UnityEngine;

public class GoldenDisc : MonoBehaviour
{
    [Range(1, 2)]
    public float damageFactor;

    private int _oldHealth;

    private float _damageMultiplier = 1;

    public void IncreaseDamage()
    {
        var characterStats = GetComponent<CharacterStats>();

        characterStats.AddAttributeAlteration(CharacterStats.AttributesEnum.EnergyAttack, damageFactor); 
        _damageMultiplier *= damageFactor;

    }

    public void RestoreDamage()
    {
        GetComponent<CharacterStats>().RemoveAttributeAlteration(CharacterStats.AttributesEnum.EnergyAttack, _damageMultiplier);
        _damageMultiplier = 1f;

    }
}
