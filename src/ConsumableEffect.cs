/*
 * Turns a consumable id into effects on the character that carries this component, then applies
 * them. InitializeValues picks by id an immediate effect, a timed attribute change, a particle
 * prefab and a sound. Apply then plays these and either destroys the component at once or, for
 * timed changes, starts a countdown. Update follows that countdown until RemoveEffect undoes the
 * same changes and destroys the component. The static values scale damage and defence by the
 * current level and are shared by every consumable.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every consumable in game of a character has an ConsumableEffect script.
/// This script will apply the parameters depending on the consumble ID
/// </summary>
public class ConsumableEffect : MonoBehaviour {

	public int consumableId;

	[Header ("Immediate Effect")]
	public bool hasImmediateEffect;
	public ImmediateEffectType type;
	/// <summary>
	/// Holds a health fraction for the percentage types, a damage value for the two damage types,
	/// and seconds for stun and invincibility.
	/// </summary>
	public float amount;

	[Header ("Durable Effect")]
	public bool hasDurableEffect;
	public CharacterStats.AttributesEnum[] alteredAttributes;
	/// <summary>
	/// This array runs parallel to alteredAttributes: factors[i] is applied with
	/// alteredAttributes[i], so both arrays need the same length.
	/// </summary>
	public float[] factors;
	/// <summary>
	/// Seconds the durable change lasts; every id here sets 30.
	/// </summary>
	public float time;

	[Header ("Others")]
    public bool multipleTargets;
	public GameObject effectPrefab;
	public SoundManager.SoundEnum sound;

	/// <summary>
	/// Seconds left on a durable effect; at zero no countdown runs, so Update does nothing until
	/// Apply sets it.
	/// </summary>
	float _timer;    
    /// <summary>
    /// These statics are public and shared, so changing one changes every later calculation by
    /// every consumable.
    /// </summary>
    public static float consumablesExtraDefence = 2f;//The base of any defence improvement or reduction
    public static float damageBase = 20;//The damage base of the consumables         
    public static float multipleDamageBase = 10;//The damage Base for consumables that do damages over multiple enemies
    public static float growthFactor = 0.25f;//The factor that increments the consumables defence and damage for stage
    public static float consumablesfactor = 0.4f;//The improvement or reduction for any improvement or reduction

	void Update ()
    {
		// The inner check fires only on the frame the timer crosses zero; RemoveEffect then
		// destroys the component, ending Update.
		if (_timer > 0) {
			_timer -= Time.deltaTime;
			if (_timer <= 0) {
				RemoveEffect ();
			}
		}
	}
    
    /// <summary>
    /// With None, Apply's switch takes no immediate action even if hasImmediateEffect is true.
    /// </summary>
    public enum ImmediateEffectType { 
        None,
        PercentageHealth,
        PhysicDamage,
        EnergyDamage,
        PercentageDamage,
        Stun,
        Invencibility      
    }

    /// <summary>
    /// Depending the ID of the consumable, the will be set different values for this character
    /// </summary>
    /// <param name="consumableId">ID of the consumable</param>
	public void InitializeValues(int consumableId)
    {
		this.consumableId = consumableId;

		// Ids without a case change nothing here. Percentage ids pass consumablesfactor, 0.4, to
		// the health methods.
		switch(consumableId)
        {
            //Healt Potion
		case 300:			
			AddImmediateEffect (ImmediateEffectType.PercentageHealth, consumablesfactor);
			AddEffect ("Effect04_03");
			AddSound (SoundManager.SoundEnum.GoodConsumable);
			break;
            //Poison
		case 301:			
			AddImmediateEffect (ImmediateEffectType.PercentageDamage, consumablesfactor);
			AddEffect ("Effect06_03");
			AddSound (SoundManager.SoundEnum.BadConsumable);
			break;
            //Jaguar Spirit
		case 302:			
			// Multiplying factors become 1 + 0.4 = 1.4 for boosts and 1 - 0.4 = 0.6 for drops.
			AddDurableEffect (new CharacterStats.AttributesEnum[]{ CharacterStats.AttributesEnum.PhysicAttack }, new float[]{1+consumablesfactor}, 30);
			AddEffect ("Effect04_04");
			AddSound (SoundManager.SoundEnum.GoodConsumable);
			break;
            //Jaguar Curse
		case 303:			
			AddDurableEffect (new CharacterStats.AttributesEnum[]{ CharacterStats.AttributesEnum.PhysicAttack }, new float[]{1-consumablesfactor}, 30);
			AddEffect ("Effect03_05");
			AddSound (SoundManager.SoundEnum.BadConsumable);
			break;
            //Energy Glove
        case 304:
            AddDurableEffect (new CharacterStats.AttributesEnum[]{ CharacterStats.AttributesEnum.EnergyAttack }, new float[]{1+consumablesfactor}, 30);
			AddEffect ("Effect04_04");
			AddSound (SoundManager.SoundEnum.GoodConsumable);
			break;
            //Mana Bomb
        case 305:
            AddDurableEffect (new CharacterStats.AttributesEnum[]{ CharacterStats.AttributesEnum.EnergyAttack }, new float[]{1-consumablesfactor}, 30);
			AddEffect ("Effect03_05");
			AddSound (SoundManager.SoundEnum.BadConsumable);
			break;
            //Physic Shield
        case 306:
            // Defence changes are signed amounts rather than multipliers. The shield ids add
            // calculateConsumableDefence() and the weakening ids subtract the same value.
            AddDurableEffect (new CharacterStats.AttributesEnum[]{ CharacterStats.AttributesEnum.PhysicDefence }, new float[]{calculateConsumableDefence()}, 30);
			AddEffect ("Effect04_04");
			AddSound (SoundManager.SoundEnum.GoodConsumable);
			break;
            //Weaker the Shield
        case 307:
            AddDurableEffect (new CharacterStats.AttributesEnum[]{ CharacterStats.AttributesEnum.PhysicDefence }, new float[]{-calculateConsumableDefence()}, 30);
			AddEffect ("Effect03_05");
			AddSound (SoundManager.SoundEnum.BadConsumable);
			break;
            // Energy Armor
        case 308:
            AddDurableEffect (new CharacterStats.AttributesEnum[]{ CharacterStats.AttributesEnum.EnergyDefence }, new float[]{calculateConsumableDefence()}, 30);
			AddEffect ("Effect04_04");
			AddSound (SoundManager.SoundEnum.GoodConsumable);
			break;
            // Weaker Armour
        case 309:
            AddDurableEffect (new CharacterStats.AttributesEnum[]{ CharacterStats.AttributesEnum.EnergyDefence }, new float[]{-calculateConsumableDefence()}, 30);
			AddEffect ("Effect03_05");
			AddSound (SoundManager.SoundEnum.BadConsumable);
			break;
            //Scroll of Valor
        case 310:
            // For attack speed, the ids with the good sound use 0.6 and those with the bad sound
            // use 1.4, the reverse of the other attributes.
            AddDurableEffect (new CharacterStats.AttributesEnum[]{ CharacterStats.AttributesEnum.AttackSpeed }, new float[]{1-consumablesfactor}, 30);
			AddEffect ("Effect04_04");
			AddSound (SoundManager.SoundEnum.GoodConsumable);
			break;
            //Scroll of fear
        case 311:
            AddDurableEffect (new CharacterStats.AttributesEnum[]{ CharacterStats.AttributesEnum.AttackSpeed }, new float[]{1+consumablesfactor}, 30);
			AddEffect ("Effect03_05");
			AddSound (SoundManager.SoundEnum.BadConsumable);
			break;
            //Grenade
		case 312:			
			// Grenade and Energy Ball keep whatever multipleTargets already holds, so they use
			// base 20 unless it was set to true beforehand. Great Bomb and Great Mana Explosion
			// set it first and so always use base 10 and hit all enemies.
			AddImmediateEffect (ImmediateEffectType.PhysicDamage, calculateConsumableDamage(multipleTargets));
			AddEffect ("Effect06_01");
			AddSound (SoundManager.SoundEnum.Explosion);
			break;
            //Great Bomb
		case 313:
			multipleTargets = true;
			AddImmediateEffect (ImmediateEffectType.PhysicDamage, calculateConsumableDamage(multipleTargets));
			AddEffect ("Effect06_01");
			AddSound (SoundManager.SoundEnum.Explosion);
			break;
            //Energy Ball
		case 314:			
			AddImmediateEffect (ImmediateEffectType.EnergyDamage, calculateConsumableDamage(multipleTargets));
			AddEffect ("Effect06_02");
			AddSound (SoundManager.SoundEnum.EnergyExplosion);
			break;
            //Great Mana Explosion
		case 315:			
			multipleTargets = true;
			AddImmediateEffect (ImmediateEffectType.EnergyDamage, calculateConsumableDamage(multipleTargets));
			AddEffect ("Effect06_02");
			AddSound (SoundManager.SoundEnum.EnergyExplosion);
			break;
            //Gökweng Grenade
		case 316:			
			// Stun lasts 5 seconds and invincibility 15; AlteredStates counts both down by frame
			// time.
			AddImmediateEffect (ImmediateEffectType.Stun, 5);
			AddEffect ("Effect06_06");
			AddSound (SoundManager.SoundEnum.Explosion);
			break;
            //Immortality Grenade
		case 317:			
			AddImmediateEffect (ImmediateEffectType.Invencibility, 15);
			AddEffect ("Effect07_04");
			AddSound (SoundManager.SoundEnum.GoodConsumable);
			break;
            //Weapon Improver    
		case 318:			
			AddDurableEffect (new CharacterStats.AttributesEnum[]{ CharacterStats.AttributesEnum.PhysicAttack,CharacterStats.AttributesEnum.AttackSpeed }, new float[]{1+consumablesfactor,1-consumablesfactor}, 30);
			AddEffect ("Effect04_04");
			AddSound (SoundManager.SoundEnum.GoodConsumable);
			break;
            //Weapon of fury
		case 319:			
			AddDurableEffect (new CharacterStats.AttributesEnum[]{ CharacterStats.AttributesEnum.EnergyAttack,CharacterStats.AttributesEnum.AttackSpeed }, new float[]{1+consumablesfactor,1-consumablesfactor}, 30);
			AddEffect ("Effect04_04");
			AddSound (SoundManager.SoundEnum.GoodConsumable);
			break;
            //Health and Defence
		case 320:			
			// The combined ids set both an immediate and a durable effect, and Apply runs the
			// immediate part first.
			AddImmediateEffect (ImmediateEffectType.PercentageHealth, consumablesfactor);
			AddDurableEffect (new CharacterStats.AttributesEnum[]{ CharacterStats.AttributesEnum.PhysicDefence }, new float[]{calculateConsumableDefence()}, 30);
			AddEffect ("Effect04_04");
			AddSound (SoundManager.SoundEnum.GoodConsumable);
			break;
            //Health And Resistance
		case 321:			
			AddImmediateEffect (ImmediateEffectType.PercentageHealth, consumablesfactor);
			AddDurableEffect (new CharacterStats.AttributesEnum[]{ CharacterStats.AttributesEnum.EnergyDefence }, new float[]{calculateConsumableDefence()}, 30);
			AddEffect ("Effect04_04");
			AddSound (SoundManager.SoundEnum.GoodConsumable);
			break;
            //Physic Weakness
        case 322:
            AddDurableEffect (new CharacterStats.AttributesEnum[]{ CharacterStats.AttributesEnum.PhysicAttack,CharacterStats.AttributesEnum.AttackSpeed }, new float[]{1-consumablesfactor,1+consumablesfactor}, 30);
			AddEffect ("Effect03_05");
			AddSound (SoundManager.SoundEnum.BadConsumable);
			break;
            //Energy Weakness
        case 323:
            AddDurableEffect (new CharacterStats.AttributesEnum[]{ CharacterStats.AttributesEnum.EnergyAttack,CharacterStats.AttributesEnum.AttackSpeed }, new float[]{1-consumablesfactor,1+consumablesfactor}, 30);
			AddEffect ("Effect03_05");
			AddSound (SoundManager.SoundEnum.BadConsumable);
			break;
            //Health Loss and Defence
		case 324:			
			AddImmediateEffect (ImmediateEffectType.PercentageDamage, consumablesfactor);
			AddDurableEffect (new CharacterStats.AttributesEnum[]{ CharacterStats.AttributesEnum.PhysicDefence }, new float[]{-calculateConsumableDefence()}, 30);
			AddEffect ("Effect03_05");
			AddSound (SoundManager.SoundEnum.BadConsumable);
			break;
            //Health Damge And Resistance
		case 325:		
			AddImmediateEffect (ImmediateEffectType.PercentageDamage, consumablesfactor);
			AddDurableEffect (new CharacterStats.AttributesEnum[]{ CharacterStats.AttributesEnum.EnergyDefence }, new float[]{-calculateConsumableDefence()}, 30);
			AddEffect ("Effect03_05");
			AddSound (SoundManager.SoundEnum.BadConsumable);
			break;           
		}
	}

    /// <summary>
    /// The damage calculation depending the consumable type
    /// </summary>
    /// <returns>The final damage of the consumable</returns>
    /// <param name="isMultiple">True if its damage is a multiple one</param>
    public static float calculateConsumableDamage(bool isMultiple)
    {
        // At level 2, a single-target item gives 20 + 20*2*0.25 = 30 and a multiple-target item
        // gives 10 + 10*2*0.25 = 15. At level 0 the base is returned unchanged.
        float damageConsumable = isMultiple ? multipleDamageBase : damageBase;
        return damageConsumable + (damageConsumable * Managers.gameManager.currentLevel * growthFactor);
    }

    /// <summary>
    /// Calculates the defence of the consumables
    /// </summary>
    /// <returns>Returns the defence of the consumable based in the acording level</returns>
    public static float calculateConsumableDefence()
    {
        // Adds 2 to what CharacterStats.GetRelativeDefence returns for 0.5; the callers negate the
        // result for the weakening ids.
        return consumablesExtraDefence+CharacterStats.GetRelativeDefence(0.5f);
    }
    
    /// <summary>
    /// Each call overwrites the earlier immediate effect, so only one can be held.
    /// </summary>
    public void AddImmediateEffect(ImmediateEffectType type, float amount){
		hasImmediateEffect = true;
		this.amount = amount;
		this.type = type;
	}

	/// <summary>
	/// Stores references to the given arrays, and a second call replaces the first effect entirely.
	/// </summary>
	public void AddDurableEffect(CharacterStats.AttributesEnum[] attributes, float[] multipliers, float time){
		hasDurableEffect = true;
		this.alteredAttributes = attributes;
		this.factors = multipliers;
		this.time = time;
	}

	public void AddEffect(string effectName){
		// If this stores null, Apply skips the particles.
		effectPrefab = DataBases.effectDatabase.GetEffectByName (effectName);
	}

	public void AddSound(SoundManager.SoundEnum soundEnum){
		sound = soundEnum;
	}

	/// <summary>
	/// Call this after InitializeValues or the Add methods, since it only reads the fields they
	/// set.
	/// </summary>
	public void Apply(){
		if (effectPrefab != null) {
			//When the consumable has multipleTarget, the effect will be aplied to all enemies
			if (multipleTargets) {
				foreach (GameObject enemy in Managers.enemiesManager.enemyCharacters) {
					// Each particle is placed three units above its owner and destroyed after one
					// second.
					GameObject particle = Instantiate (effectPrefab, enemy.transform.position + Vector3.up * 3f, Quaternion.identity)as GameObject;                    
					Destroy (particle,1f);
				}
			} else {
                //Only one target effect
				GameObject particle = Instantiate (effectPrefab, this.transform.position + Vector3.up * 3f, Quaternion.identity)as GameObject;                                    
				Destroy (particle,1f);
			}
		}

		if (sound != SoundManager.SoundEnum.None) {
			Managers.soundManager.PlayClip (sound);
		}

		if (hasImmediateEffect) {
			switch (type) {
			case ImmediateEffectType.PercentageHealth:
				// The percentage types always act on this character, even when multipleTargets is
				// set.
				GetComponent<CharacterStats> ().AddPercentageHealth (amount);
				break;
			case ImmediateEffectType.PercentageDamage:
				GetComponent<CharacterStats> ().RestPercentageHealth (amount);
				break;
			case ImmediateEffectType.PhysicDamage:
				if (multipleTargets) {
					// Gathers every enemy's CharacterStats into a list first; the damage loop then
					// walks that list rather than enemyCharacters.
					List<CharacterStats> enemies = new List<CharacterStats> ();
					foreach (GameObject enemy in Managers.enemiesManager.enemyCharacters) {
						enemies.Add (enemy.GetComponent<CharacterStats> ());
					}
					for (int i = 0; i < enemies.Count; i++) {
						// The cast to int truncates, so 27.5 becomes 27.
						enemies [i].TakeDamage ((int)amount, CharacterStats.DamageType.Physic, null,false);
					}
				} else {
					GetComponent<CharacterStats> ().TakeDamage ((int)amount,CharacterStats.DamageType.Physic,null,false);
				}
				break;
			case ImmediateEffectType.EnergyDamage:
				if (multipleTargets) {
					List<CharacterStats> enemies = new List<CharacterStats> ();
					foreach (GameObject enemy in Managers.enemiesManager.enemyCharacters) {
						enemies.Add (enemy.GetComponent<CharacterStats> ());
					}
					for (int i = 0; i < enemies.Count; i++) {
						enemies [i].TakeDamage ((int)amount,CharacterStats.DamageType.Energy,null,false);
					}
				} else {
					GetComponent<CharacterStats> ().TakeDamage ((int)amount,CharacterStats.DamageType.Energy,null,false);
				}
				break;
			case ImmediateEffectType.Stun:
				GetComponent<AlteredStates> ().StunCharacter (amount);
				break;
			case ImmediateEffectType.Invencibility:
				GetComponent<AlteredStates> ().MakeInvincible (amount);
				break;
			}
		}

		if (hasDurableEffect) {
			for (int i = 0; i < alteredAttributes.Length; i++) {
				// Each alteredAttributes[i] is paired with factors[i]; RemoveEffect passes the
				// same pairs back to undo them.
				GetComponent<CharacterStats> ().AddAttributeAlteration (alteredAttributes [i], factors [i]);
			}
			GetComponent<AlteredStates> ().TurnUsingConsumable (true);
			_timer = time;
		} else {
			// With no durable part there is nothing to time, so the component removes itself right
			// after applying.
			Destroy(this);
		}
	}

	/// <summary>
	/// Update calls this when the timer expires. It undoes the same attribute and factor pairs that
	/// Apply added, then destroys the component.
	/// </summary>
	public void RemoveEffect(){
		if (hasDurableEffect) {
			for (int i = 0; i < alteredAttributes.Length; i++) {
				GetComponent<CharacterStats> ().RemoveAttributeAlteration (alteredAttributes [i], factors [i]);
			}
			GetComponent<AlteredStates>().TurnUsingConsumable(false);
		}
		Destroy (this);
	}
}
