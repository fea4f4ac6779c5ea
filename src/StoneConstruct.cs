/*
 * Raises PhysicAttack as health falls below the healthToActivate share of max health. Each
 * CheckDamage call rescales the bonus by removing the previous multiplier and adding a new one.
 */
using UnityEngine;

public class StoneConstruct : MonoBehaviour {

    private float healthLimit;
    public bool habilityActivated;

    [Range(0,1)]
    public float healthToActivate;

    [Range(1,2)]
    public float maxAttackIncreased;

    private float attackMultiplier;
	// Use this for initialization
	void Start () {
        // The threshold in health points is fixed at Start from the max health at that time.
        healthLimit = (GetComponent<CharacterStats>().GetMaxHealth()) * healthToActivate;
    }
	
	public void CheckDamage()
    {
        if (GetComponent<CharacterStats>().IsHealthUnderPercentage(healthToActivate))
        {
            var healthRatio = (float)GetComponent<CharacterStats>().health / healthLimit;

            if (habilityActivated)
            {
                GetComponent<CharacterStats>().RemoveAttributeAlteration(CharacterStats.AttributesEnum.PhysicAttack, attackMultiplier);
                
            }
            else
            {
                habilityActivated = true;
            }

            // The multiplier is interpolated by the lost share of the threshold. With a limit of
            // 50, health 20 and max 1.5, the ratio is 0.4 and the multiplier is 1 + 0.5 × 0.6 =
            // 1.3.
            attackMultiplier = Mathf.Lerp(1, maxAttackIncreased, (1 - healthRatio));
            GetComponent<CharacterStats>().AddAttributeAlteration(CharacterStats.AttributesEnum.PhysicAttack, attackMultiplier);

            GetComponent<ColorModifier>().ScaleColor(1 - healthRatio);

        }
    }
}
