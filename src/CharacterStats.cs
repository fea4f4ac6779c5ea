/*
 * Keeps a character's health and eight attributes, indexed by AttributesEnum, and turns attacks
 * into damage and death. characterAttributes holds the live values. originalAttributes is a
 * snapshot taken in Start; RestoreOriginalAttributes copies it back, and the improved/reduced
 * checks compare against it. Abilities and items apply alterations in pairs that they later undo:
 * defences change by whole amounts, and other attributes change by multipliers or percentage
 * factors. TakeDamage subtracts defence and passes the result through RestHealth to Die, and it
 * may pass the hit on to another character or reflect it back to the attacker.
 */
using UnityEngine;
using UnityEngine.Events;

public class CharacterStats : MonoBehaviour
{
    public enum AttributesEnum
    {
        PhysicAttack, EnergyAttack, PhysicDefence, EnergyDefence, Vitality, AttackSpeed, Critic, Dodge
    };

    /// <summary>
    /// Must equal the enum's member count and the length of AttributesNames, because the item loops
    /// use it as the attribute count.
    /// </summary>
    public const int NumAttributes = 8;

    public static readonly string[] AttributesNames = {"Physic Attack", "Energy Attack", "Physic Defence", "Energy Defence",
                                                       "Vitality", "Attack Speed", "Critic", "Dodge"};
    public enum DamageType { None, Physic, Energy, Pure }

    public int health;
    public bool isDead;

    public DamageType damageType;

    public bool hasMultipleAttack;
    public Portrait portraitAsociated;

    [HideInInspector]
    public float[] characterAttributes;
    public float[] originalAttributes;

    [Header("Events")]
    public UnityEvent onDamageTaken;
    public UnityEvent onDie;

    void Awake()
    {
        // The array is only sized here. UpdateOriginalAttributes fills it in Start, so it holds
        // zeros until then.
        originalAttributes = new float[characterAttributes.Length];
    }

    // Use this for initialization
    void Start()
    {
        // Health is set from Vitality before the snapshot is taken. Both use whatever attribute
        // values are present when Start runs.
        RestoreHealth();
        UpdateOriginalAttributes();
    }

    public bool HasPhysicAttack()
    {
        return (damageType == DamageType.Physic);
    }

    public bool HasEnergyAttack()
    {
        return (damageType == DamageType.Energy);
    }

    public int GetAttackValue()
    {
        // Every damage type other than Energy, including Pure and None, reads PhysicAttack.
        if (damageType == DamageType.Energy)
            return Round(characterAttributes[(int)AttributesEnum.EnergyAttack]);
        else
            return Round(characterAttributes[(int)AttributesEnum.PhysicAttack]);

    }

    /// <summary>
    /// Rounds half away from zero. For example, 2.5 gives 3, -2.5 gives -3, 2.4 gives 2 and -2.4
    /// gives -2.
    /// </summary>
    public static int Round(float f)
    {
        float r = f - (int)f;
        return r >= 0.5f ? (int)Mathf.Ceil(f) : r <= -0.5f ? (int)Mathf.Floor(f) : (int)f;
    }

    /// <summary>
    /// Turns a per-level defence rate into a whole amount of size at least 1. Level 10 at 0.25
    /// gives 3 (2.5 rounded up). Level 1 at 0.2 rounds to 0 and is raised to 1, and a zero rate
    /// also gives 1. Negative rates give at most -1.
    /// </summary>
    public static int GetRelativeDefence(float defencePerLevel)
    {
        int defence = Round(Managers.gameManager.currentLevel * defencePerLevel);
        if (defence >= 0)
            return Mathf.Max(1, defence);
        else
            return Mathf.Min(defence, -1);
    }

    public int GetMaxHealth()
    {
        return Round(characterAttributes[(int)AttributesEnum.Vitality]);
    }


    /// <summary>
    /// Returns the missing fraction, not the remaining one: 30 of 100 health gives 0.7. It divides
    /// by the raw Vitality, not the rounded maximum.
    /// </summary>
    public float GetHealthRatio()
    {
        return 1 - ((float)health / characterAttributes[(int)AttributesEnum.Vitality]);
    }

    void UpdateHealth(int amount)
    {
        // Clamping keeps health between 0 and the rounded Vitality, so overkill damage and
        // overhealing are absorbed here.
        health = Mathf.Clamp(health + amount, 0, GetMaxHealth());

        if (portraitAsociated != null)
            portraitAsociated.UpdatePortraitHealth(GetHealthRatio());

        Managers.battleGUIManager.CheckInfoState(this);
    }

    public void AddHealth(int amount)
    {
        // Caps the heal at the missing health so the number shown matches the real gain. A
        // character at 95 of 100 healed by 20 shows 5.
        amount = Mathf.Min(amount, GetMaxHealth() - health);
        UpdateHealth(amount);

        Managers.battleGUIManager.CreateHealingBattleNum(amount, gameObject);

        GetComponent<ColorModifier>().SetHealingBlinkColor();
        GetComponent<ColorModifier>().Blink();
    }

    public void RestHealth(int amount)
    {
        UpdateHealth(-amount);

        // The isDead check makes death fire only once. Further damage to a dead character at 0
        // health does nothing more.
        if (health <= 0 && !isDead)
            Die();
    }

    /// <summary>
    /// percentage is a fraction of max health: 0.15 of 200 adds 30. The int cast truncates, and
    /// AddHealth caps the result.
    /// </summary>
    public void AddPercentageHealth(float percentage)
    {
        AddHealth((int)(GetMaxHealth() * percentage));
    }

    public void RestPercentageHealth(float percentage)
    {
        int amount = (int)(GetMaxHealth() * percentage);
        RestHealth(amount);
        // The damage number shows the requested amount, even when clamping at 0 removed less
        // health.
        Managers.battleGUIManager.CreateDamageBattleNum(amount, DamageType.Pure, gameObject, false);

    }

    /// <summary>
    /// The comparison is strict, so exactly 50 of 100 is not under 0.5.
    /// </summary>
    public bool IsHealthUnderPercentage(float percentage)
    {
        return ((float) health / (float)GetMaxHealth() < percentage);
    }

    public void RestoreHealth()
    {
        health = GetMaxHealth();
    }

    public void UpdateOriginalAttributes()
    {
        for (var i = 0; i < characterAttributes.Length; i++)
        {
            originalAttributes[i] = characterAttributes[i];
        }
    }

    public void RestoreOriginalAttributes()
    {
        for (var i = 0; i < originalAttributes.Length; i++)
        {
            characterAttributes[i] = originalAttributes[i];
        }
    }

    /// <summary>
    /// AttackSpeed counts as improved when it gets smaller, compared at two decimals. Other
    /// attributes are compared after whole-number rounding, so a change that leaves the rounded
    /// value unchanged is ignored.
    /// </summary>
    public bool IsAnyAtributteImproved()
    {
        for (int i = 0; i < originalAttributes.Length; i++)
        {
            if (i == (int)AttributesEnum.AttackSpeed)
            {
                if (System.Math.Round(characterAttributes[i], 2) < System.Math.Round(originalAttributes[i], 2))
                    return true;
            }
            else
            {
                if (Round(characterAttributes[i]) > Round(originalAttributes[i]))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Inverse test of IsAnyAtributteImproved: a larger AttackSpeed or a lower rounded value
    /// elsewhere counts as reduced. Both tests can be true at once for different attributes.
    /// </summary>
    public bool IsAnyAtributteReduced()
    {
        for (int i = 0; i < originalAttributes.Length; i++)
        {
            if (i == (int)AttributesEnum.AttackSpeed)
            {
                if (System.Math.Round(characterAttributes[i], 2) > System.Math.Round(originalAttributes[i], 2))
                    return true;
            }
            else
            {
                if (Round(characterAttributes[i]) < Round(originalAttributes[i]))
                    return true;
            }
        }
        return false;

    }

    /// <summary>
    /// Scales the attributes in place, so a second call compounds the scaling. At level 3,
    /// AttackSpeed is multiplied by 0.99^2 = 0.9801. Every other attribute, Vitality included,
    /// grows by 1 + 2 × enemiesLevelFactor before the Vitality factor below is applied.
    /// </summary>
    public void SetAttributesByLevel()
    {
        for (var i = 0; i < characterAttributes.Length; i++)
        {
            if (i == (int)AttributesEnum.AttackSpeed)
                characterAttributes[i] *= (float)System.Math.Pow(0.99f, Managers.gameManager.currentLevel - 1);
            else
                characterAttributes[i] *= (1 + (Managers.gameManager.currentLevel - 1) * Managers.enemiesManager.enemiesLevelFactor);
        }

        // Level 1 cuts Vitality to 60%. Later levels interpolate between the low and high health
        // factors by LevelRatio.
        if (Managers.gameManager.currentLevel == 1)
        {
            characterAttributes[(int)AttributesEnum.Vitality] *= 0.6f;
        }
        else
        {
            characterAttributes[(int)AttributesEnum.Vitality] *= Mathf.Lerp(Managers.enemiesManager.lowHealthFactor, Managers.enemiesManager.highHealthFactor, Managers.gameManager.LevelRatio());

        }

    }

    /// <summary>
    /// Extra items scale every attribute by a percentage, so 20 gives ×1.2. Other items add flat
    /// amounts. Each item must carry at least NumAttributes entries.
    /// </summary>
    public void ApplyItemStats(Item item)
    {
        if (item.itemType == Item.ItemType.Extra)
        {
            for (var i = 0; i < NumAttributes; i++)
            {
                characterAttributes[i] *= (1 + item.stats.attributes[i].amount / 100f);
            }

        }
        else
        {
            for (var i = 0; i < NumAttributes; i++)
            {
                characterAttributes[i] += item.stats.attributes[i].amount;
            }

        }
    }

    /// <summary>
    /// Reverses ApplyItemStats for the same item by dividing out the percentage factor or
    /// subtracting the amounts.
    /// </summary>
    public void RemoveItemStats(Item item)
    {
        if (item.itemType == Item.ItemType.Extra)
        {
            for (var i = 0; i < NumAttributes; i++)
            {
                characterAttributes[i] /= (1 + item.stats.attributes[i].amount / 100f);
            }

        }
        else
        {
            for (var i = 0; i < NumAttributes; i++)
            {
                characterAttributes[i] -= item.stats.attributes[i].amount;
            }
        }

    }

    /// <summary>
    /// The new effect is added and initialised before the check, because only it reports whether it
    /// is durable. A durable effect removes the existing one first; a non-durable effect leaves it
    /// in place.
    /// </summary>
    public void ApplyConsumableEffect(int consumableId)
    {
        var actualConsumableEffect = GetComponent<ConsumableEffect>();
        var newConsumableEffect = gameObject.AddComponent<ConsumableEffect>();
        newConsumableEffect.InitializeValues(consumableId);

        if (actualConsumableEffect != null && newConsumableEffect.hasDurableEffect)
            actualConsumableEffect.RemoveEffect();

        newConsumableEffect.Apply();
    }

    private void AddAttributeAmount(AttributesEnum attributeEnum, int amount)
    {
        characterAttributes[(int)attributeEnum] += amount;
    }

    private void RemoveAttributeAmount(AttributesEnum attributeEnum, int amount)
    {
        characterAttributes[(int)attributeEnum] -= amount;
    }

    private void ApplyAttributeMultiplier(AttributesEnum attributeEnum, float multiplier)
    {
        characterAttributes[(int)attributeEnum] = characterAttributes[(int)attributeEnum] * multiplier;
    }

    private void RemoveAttributeMultiplier(AttributesEnum attribute, float multiplier)
    {
        characterAttributes[(int)attribute] = characterAttributes[(int)attribute] / multiplier;
    }

    /// <summary>
    /// Defence alterations are whole amounts truncated by the int cast, so 2.9 adds 2. Every other
    /// attribute is multiplied. RemoveAttributeAlteration with the same value undoes the change.
    /// </summary>
    public void AddAttributeAlteration(AttributesEnum attribute, float factorOrValue)
    {
        if (attribute == AttributesEnum.PhysicDefence || attribute == AttributesEnum.EnergyDefence)
            AddAttributeAmount(attribute, (int)factorOrValue);
        else
            ApplyAttributeMultiplier(attribute, factorOrValue);

        // Both refreshes run after each change so the info panel and the state icons follow the
        // new values.
        Managers.battleGUIManager.CheckInfoState(this);
        GetComponent<AlteredStates>().CheckAttributes();
    }

    public void RemoveAttributeAlteration(AttributesEnum attribute, float factorOrValue)
    {
        if (attribute == AttributesEnum.PhysicDefence || attribute == AttributesEnum.EnergyDefence)
            RemoveAttributeAmount(attribute, (int)factorOrValue);
        else
            RemoveAttributeMultiplier(attribute, factorOrValue);

        Managers.battleGUIManager.CheckInfoState(this);
        GetComponent<AlteredStates>().CheckAttributes();
    }

    public void TakeDamage(int attackValue, DamageType damageType, GameObject attacker, bool isCritic)
    {
        int damage = 0;

        // An Agent in a support action that has applied an alteration and has a target passes the
        // whole hit to that target and takes none itself. The target's own TakeDamage then applies
        // its defence.
        if (GetComponent<Character>().characterType == Character.CharacterType.Agent &&
            GetComponent<CharacterInAction>().isSupportAction && 
            GetComponent<CharacterInAction>().didIApplyAttributeAlteration && 
            GetComponent<CharacterInAction>().characterTarget != null)
        {
            // Redirects the damage to the target!
            GetComponent<CharacterInAction>().characterTarget.GetComponent<CharacterStats>().TakeDamage(attackValue, damageType, attacker, isCritic);

        }
        else
        {

            // When the character is invincible, or the damage type is None, damage stays 0. The
            // blink, the number and onDamageTaken still run below.
            if (!GetComponent<AlteredStates>().isInvincible)
            {
                switch (damageType)
                {
                    case DamageType.Pure:
                        damage = attackValue;
                        break;

                    case DamageType.Physic:
                        // Defence is clamped to 0–999 and rounded, and the result is held between
                        // 1 and 999. A hit therefore always removes at least 1: attack 10 against
                        // defence 15 deals 1.
                        int physicDefence = Round(Mathf.Clamp(characterAttributes[(int)AttributesEnum.PhysicDefence], 0, 999));
                        damage = Mathf.Clamp(attackValue - physicDefence, 1, 999);
                        break;

                    case DamageType.Energy:
                        int energyDefence = Round(Mathf.Clamp(characterAttributes[(int)AttributesEnum.EnergyDefence], 0, 999));
                        damage = Mathf.Clamp(attackValue - energyDefence, 1, 999);

                        // Energy hits on a character with GoldenDisc also raise that character's
                        // EnergyAttack.
                        if (GetComponent<GoldenDisc>())
                            GetComponent<GoldenDisc>().IncreaseDamage();
                        break;
                }
            }

            RestHealth(damage);

            GetComponent<ColorModifier>().SetBlinkColor(damageType);
            GetComponent<ColorModifier>().Blink();
            Managers.battleGUIManager.CreateDamageBattleNum(damage, damageType, gameObject, isCritic);
            onDamageTaken.Invoke();

            // The reflected amount is what the attacker would deal to this character. It is sent
            // as Pure damage with a null attacker, so one reflection never triggers another.
            if (GetComponent<ProfessorProtection>() != null && attacker != null)
            {
                // The damage makedby the enemy is returned to him
                int damageReflect = attacker.GetComponent<CharacterStats>().AmountOfDamageMakeToCharacter(gameObject);
                attacker.GetComponent<CharacterStats>().TakeDamage(damageReflect, DamageType.Pure, null, isCritic);
            }
        }

    }

    /// <summary>
    /// Estimate used for targeting and reflection. Unlike TakeDamage, it truncates defence instead
    /// of rounding it and ignores invincibility and redirection, but it keeps the 1–999 range. A
    /// Physic attack of 20 against defence 7.6 gives 13.
    /// </summary>
    public int AmountOfDamageMakeToCharacter(GameObject characterTarget)
    {
        int damageMaked = 0;
        var characterTargetStats = characterTarget.GetComponent<CharacterStats>();

        switch (damageType)
        {
            case DamageType.Pure:
                damageMaked = GetAttackValue();
                break;

            case DamageType.Physic:

                int physicDefence = (int)Mathf.Clamp(characterTargetStats.characterAttributes[(int)AttributesEnum.PhysicDefence], 0, 999);
                damageMaked = GetAttackValue() - physicDefence;
                break;

            case DamageType.Energy:
                int energyDefence = (int)Mathf.Clamp(characterTargetStats.characterAttributes[(int)AttributesEnum.EnergyDefence], 0, 999);
                damageMaked = GetAttackValue() - energyDefence;
                break;
        }

        return Mathf.Clamp(damageMaked, 1, 999);
    }


    [ContextMenu("Die")]
    public void Die()
    {
        // Set before anything else so later RestHealth calls treat the character as dead.
        isDead = true;

        onDie.Invoke();

        if (portraitAsociated != null)
            portraitAsociated.gameObject.SetActive(false);


        // A friend drops its queued actions and is deactivated before the managers free the
        // characters targeting it and repack positions. Game over fires once no friend remains.
        if (GetComponent<Character>().isFriend())
        {
            Managers.battleManager.RemoveActions(gameObject);
            gameObject.SetActive(false);

            Managers.enemiesManager.FreeEnemiesFromFriend(gameObject);
            Managers.friendsManager.FreeFriendsFromCharacter(gameObject);
            Managers.friendsManager.UpdateFriendsPositions();

            if (Managers.friendsManager.NoFriends())
            {
                Managers.gameManager.GameOver();
            }

            if (this == Managers.battleGUIManager.friendInfoPanel.statsShown)
                Managers.battleGUIManager.friendInfoPanel.ClearPanel();
        }
        else
        {

            Managers.friendsManager.FreeFriendsFromCharacter(gameObject);
            Managers.enemiesManager.KillEnemy(gameObject);
            Managers.inventoryManager.IncreaseCoinsWon();

            // The phase check stops a battle from being reported as finished once the game is
            // already over.
            if (Managers.enemiesManager.NoEnemies() && Managers.gameManager.phase != GameManager.GamePhase.GameOver)
            {
                Managers.gameManager.BattleFinished();
            }

            if (this == Managers.battleGUIManager.enemyInfoPanel.statsShown)
                Managers.battleGUIManager.enemyInfoPanel.ClearPanel();
        }
    }

    /// <summary>
    /// Resets only the flag and health. Portrait, active state and manager lists changed by Die are
    /// not restored here.
    /// </summary>
    public void Revive()
    {
        isDead = false;
        RestoreHealth();

    }
}
