// The rules that the battle jobs rest on, worked on the Game scene's own objects:
// damage, the multiple attack, zones, dodge and critic, the agent's and the professor's supports, timed states, consumables.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;
using Attr = CharacterStats.AttributesEnum;
using Damage = CharacterStats.DamageType;

/// <summary>
/// Each test makes its own Play in a using declaration, so that Play is disposed when the test
/// method returns.
/// </summary>
public class BattleRuleTests
{
    /// <summary>
    /// True when an active scene object with a BattleNum shows exactly this text; the tests use it
    /// to find floating numbers, such as "12!" for a critical hit or the miss text.
    /// </summary>
    static bool Number(string text) => Engine.SceneObjects().Any(g => g.activeInHierarchy && g.GetComponent<BattleNum>() != null && g.GetComponent<Text>().text == text);

    [Fact]
    public void Damage_DefenceMinimumPureInvincibility_AndNoSecondDeath()
    {
        using var p = new Play();
        p.ToReady();
        CharacterStats enemy = Stats(Enemies[1]);
        int h = enemy.health;
        // Defences are rounded with CharacterStats.Round before they are subtracted; with a
        // defence rounding to 8, a physic hit of 20 takes 12.
        int physic = CharacterStats.Round(enemy.characterAttributes[2]), energy = CharacterStats.Round(enemy.characterAttributes[3]);
        enemy.TakeDamage(20, Damage.Physic, null, false);
        // h -= inside the assert moves the running expected health, so each later check starts
        // from the one before it.
        Assert.Equal(h -= 20 - physic, enemy.health);
        // The last argument marks the hit as critical; it only changes the shown number, which
        // gets a trailing "!", and not the damage taken.
        enemy.TakeDamage(20, Damage.Energy, null, true);
        Assert.Equal(h -= 20 - energy, enemy.health);
        p.Wait(0.05f);
        Assert.True(Number((20 - energy) + "!"));
        enemy.TakeDamage(1, Damage.Physic, null, false);
        Assert.Equal(h -= 1, enemy.health);   // at least 1
        // Pure damage ignores both defences, so 7 takes exactly 7.
        enemy.TakeDamage(7, Damage.Pure, null, false);
        Assert.Equal(h -= 7, enemy.health);
        // While invincible for 1 s, even 50 pure damage takes nothing; after 1.1 s the state has
        // ended.
        States(Enemies[1]).MakeInvincible(1);
        enemy.TakeDamage(50, Damage.Pure, null, false);
        Assert.Equal(h, enemy.health);
        p.Wait(1.1f);
        Assert.False(States(Enemies[1]).isInvincible);

        // Coins are read before the kill, so won counts only what this one death gave.
        int coins = Managers.inventoryManager.coinsWon;
        enemy.TakeDamage(h, Damage.Pure, null, false);
        Assert.True(enemy.isDead);
        // The dead enemy leaves Enemies, so four become three.
        Assert.Equal(3, Enemies.Count);
        int won = Managers.inventoryManager.coinsWon - coins;
        Assert.True(won > 0);
        enemy.TakeDamage(5, Damage.Pure, null, false);   // a second hit in the same frame: no second death
        // The total is unchanged, so the hit on an already dead enemy paid nothing.
        Assert.Equal(coins + won, Managers.inventoryManager.coinsWon);
    }

    [Fact]
    public void MultipleAttack_ReachesATargetKilledEarlierInTheSameFrame()
    {
        using var p = new Play();
        p.ToReady();
        GameObject last = Enemies[3];
        Stats(last).characterAttributes[7] = 0;   // no dodge
        Stats(last).TakeDamage(Stats(last).health, Damage.Pure, null, false);   // out of the list, position 3 beyond its end
        Assert.Equal(3, Enemies.Count);
        Action(Friends[3]).AttackToMyEnemy(last);   // the mystic attacks every enemy
        Transform effect = Friends[3].transform.GetChild(0).GetChild(3);   // its attack effect, one child a position
        Assert.True(effect.gameObject.activeSelf);
        // The effect for the dead enemy's position is still placed at its x, although index 3 is
        // now beyond the three-enemy list.
        Assert.Equal(last.transform.localPosition.x, effect.position.x);
    }

    [Fact]
    public void Zones_BackgroundAndLightingFollowTheLevel_InAContinuedGame()
    {
        using var p = new Play();
        p.ContinueAt(21);
        // Level 21 is expected to draw its front background from group 2 and to tint every
        // character, friend or enemy, with the ruins colour.
        Assert.Contains(Get<SpriteRenderer>("FrontBg").sprite, DataBases.backgroundDatabase.backgroundGroups[2].frontBgList);
        Assert.All(Enemies.Concat(Friends), c => Assert.Equal(DataBases.colorDatabase.ruinsColor, c.GetComponent<SpriteRenderer>().color));
    }

    [Fact]
    public void Attack_DodgeMissesCriticMultiplies()
    {
        using var p = new Play();
        p.ToReady();
        GameObject explorer = Friends[0], enemy = Enemies[0];
        CharacterStats me = Stats(explorer), it = Stats(enemy);
        Action(explorer).setCharacterTarget(enemy);
        // Values are captured before the attributes change; the explorer's hit is checked against
        // the enemy's energy defence (attribute 3).
        int attack = me.GetAttackValue(), defence = CharacterStats.Round(it.characterAttributes[3]), h = it.health;

        it.characterAttributes[7] = 100;   // it dodges everything
        Action(explorer).AttackToMyEnemy(enemy);
        Assert.Equal(h, it.health);
        p.Wait(0.05f);
        Assert.True(Number(Texts().otherTexts.missText));

        it.characterAttributes[7] = 0;
        me.characterAttributes[6] = 100;   // every hit is critical
        Action(explorer).AttackToMyEnemy(enemy);
        Assert.True(Action(explorer).isCritic);
        // Critical damage is Round(attack * criticFactor) minus defence; attack 20 with factor 1.5
        // gives 30, and against defence 5 it takes 25.
        Assert.Equal(h -= CharacterStats.Round(attack * Action(explorer).criticFactor) - defence, it.health);

        // With critic back at 0 the last hit is plain: isCritic is false and the damage is attack
        // minus defence.
        me.characterAttributes[6] = 0;
        Action(explorer).AttackToMyEnemy(enemy);
        Assert.False(Action(explorer).isCritic);
        Assert.Equal(h - (attack - defence), it.health);
    }

    /// <summary>A fight where the agent supports the explorer and the professor the mystic, both supports done, then paused.</summary>
    static void Supported(Play p)
    {
        p.Fight();
        // Touching a friend and then an ally gives the support order: the agent supports the
        // explorer, and the professor supports the mystic.
        p.Do("touch Agent");
        p.Do("touch Explorer");
        p.Do("touch Professor");
        p.Do("touch Mystic");
        // Waits the professor's attribute 5, in seconds, plus 0.1 s; after that both supports are
        // asserted to be done.
        p.Wait(Stats(Friends[2]).characterAttributes[5] + 0.1f);
        Assert.True(Action(Friends[1]).didIApplyAttributeAlteration);
        Assert.NotNull(Friends[3].GetComponent<ProfessorProtection>());
        p.Do("click MenuButton");   // paused: nothing else moves
    }

    [Fact]
    public void Supports_DamageMeantForTheAgentFallsOnHerAlly()
    {
        using var p = new Play();
        Supported(p);
        CharacterStats explorer = Stats(Friends[0]), agent = Stats(Friends[1]);
        int a = agent.health, x = explorer.health, defence = CharacterStats.Round(explorer.characterAttributes[2]);
        // A hit meant for the supported agent leaves her health as it was; her ally takes it
        // through his own physic defence, so 30 against a defence of 8 costs him 22.
        agent.TakeDamage(30, Damage.Physic, Enemies[0], false);
        Assert.Equal(a, agent.health);
        Assert.Equal(x -= 30 - defence, explorer.health);
        explorer.TakeDamage(30, Damage.Physic, Enemies[0], false);   // her ally's own hits stay his
        Assert.Equal((a, x - (30 - defence)), (agent.health, explorer.health));
    }

    [Fact]
    public void Supports_ProfessorsProtectionReturnsThePlainAttack()
    {
        using var p = new Play();
        Supported(p);
        CharacterStats attacker = Stats(Enemies[0]), guarded = Stats(Friends[3]);
        int attack = attacker.GetAttackValue(), e = attacker.health, m = guarded.health;
        // The returned amount truncates the defence with (int) and clamps to 1..999, while her own
        // loss below uses Round; attack 30 against defence 7.6 returns 23.
        int returned = Mathf.Clamp(attack - (int)guarded.characterAttributes[2], 1, 999);   // its attack against her defence, as pure damage
        guarded.TakeDamage(attack, Damage.Physic, Enemies[0], false);
        Assert.Equal(m - (attack - CharacterStats.Round(guarded.characterAttributes[2])), guarded.health);
        Assert.Equal(e -= returned, attacker.health);
        guarded.TakeDamage(CharacterStats.Round(attack * 1.5f), Damage.Physic, Enemies[0], true);   // a critical hit returns the same
        // The enemy loses returned once more, the same as for the plain hit, so a critical hit
        // does not raise what comes back.
        Assert.Equal(e - returned, attacker.health);
    }

    [Fact]
    public void States_StunStopsTheBarForItsTime()
    {
        using var p = new Play();
        p.Fight();
        GameObject enemy = Enemies[0];
        // After 1.5 s of fighting the enemy's time bar has started to fill, so the 0 read during
        // the stun shows that the bar was emptied, not only paused.
        p.Wait(1.5f);
        Assert.True(Get<Image>("EnemyPortrait1/TimeBar").fillAmount > 0);
        States(enemy).StunCharacter(2);
        Assert.True(On("EnemyPortrait1/States/Stunned"));
        // At 1.9 s into the 2 s stun the enemy is still stunned; at 2.1 s the state and its icon
        // are gone, and after 0.5 s more the bar fills again.
        p.Wait(1.9f);
        Assert.True(States(enemy).isStunned);
        Assert.Equal(0, Get<Image>("EnemyPortrait1/TimeBar").fillAmount);
        p.Wait(0.2f);
        Assert.False(States(enemy).isStunned || On("EnemyPortrait1/States/Stunned"));
        p.Wait(0.5f);
        Assert.True(Get<Image>("EnemyPortrait1/TimeBar").fillAmount > 0);
    }

    [Fact]
    public void States_CurseAppliedRefreshedAndRemoved()
    {
        using var p = new Play();
        p.ToReady();
        GameObject friend = Friends[1];
        CharacterStats s = Stats(friend);
        float[] original = (float[])s.characterAttributes.Clone();
        // The curse lowers attacks, critic and dodge by 10%, lowers each defence by
        // GetRelativeDefence(0.1), raises attribute 5 by 10% and leaves attribute 4 as it is.
        int defence = CharacterStats.GetRelativeDefence(0.1f);
        States(friend).CurseCharacter(4);
        float[] cursed = { original[0] * 0.9f, original[1] * 0.9f, original[2] - defence, original[3] - defence, original[4], original[5] * 1.1f, original[6] * 0.9f, original[7] * 0.9f };
        Assert.Equal(cursed, s.characterAttributes, (x, y) => Mathf.Abs(x - y) < 1e-4f);
        Assert.True(On("FriendPortrait2/States/Damned") && On("FriendPortrait2/States/AttributesReduced"));
        p.Wait(3);
        States(friend).RefreshCurse(4);   // the time only
        Assert.Equal(cursed, s.characterAttributes, (x, y) => Mathf.Abs(x - y) < 1e-4f);
        // The refresh at 3 s sets 4 s again, so the curse ends near 7 s: still on at 6.5 s, and
        // gone at 7.1 s with every attribute and icon restored.
        p.Wait(3.5f);
        Assert.True(States(friend).isDamned);
        p.Wait(0.6f);
        Assert.False(States(friend).isDamned);
        Assert.Equal(original, s.characterAttributes, (x, y) => Mathf.Abs(x - y) < 1e-4f);
        Assert.False(On("FriendPortrait2/States/Damned") || On("FriendPortrait2/States/AttributesReduced"));
    }

    [Fact]
    public void States_PoisonTicksEveryStep_StrongerRefreshReplaces()
    {
        using var p = new Play();
        p.ToReady();
        GameObject friend = Friends[0];
        CharacterStats s = Stats(friend);
        int h = s.health;
        float step = States(friend).poisonStepTime;
        States(friend).PosionCharacter(3 * step + 1, 2);   // ticks near 3, 6 and 9 s; the checks fall between them
        Assert.True(On("FriendPortrait1/States/Poisoned"));
        p.Wait(step / 2);
        Assert.Equal(h, s.health);
        p.Wait(step);
        Assert.Equal(h - 2, s.health);
        States(friend).RefreshPosion(1, 1);   // weaker: ignored
        p.Wait(step);
        Assert.Equal(h - 4, s.health);
        States(friend).RefreshPosion(2 * step + step / 2, 10);   // stronger: its time and damage, the same steps
        // In step units: the refresh at 2.5 lasts until 5, and its ticks at 3 and 4 deal 10 each,
        // giving h - 14 and h - 24; at 5.17 the poison is gone and no further tick lands.
        p.Wait(step);
        Assert.Equal(h - 14, s.health);
        p.Wait(step);
        Assert.Equal(h - 24, s.health);
        Assert.True(States(friend).isPoisoned);
        p.Wait(step * 2 / 3);
        Assert.False(States(friend).isPoisoned || On("FriendPortrait1/States/Poisoned"));
        p.Wait(step);
        Assert.Equal(h - 24, s.health);
    }

    /// <summary>What each consumable does to its target: health fraction, damage, durable changes (attribute, factor or amount).</summary>
    [Fact]
    public void Consumables_EachOfThe26AppliesItsEffect_DurableOnesAreUndone()
    {
        using var p = new Play();
        p.ToReady();
        // f is the shared factor of the multiplying changes; d is the amount that defence changes
        // add or subtract.
        float f = ConsumableEffect.consumablesfactor, d = ConsumableEffect.calculateConsumableDefence();
        int single = (int)ConsumableEffect.calculateConsumableDamage(false), multiple = (int)ConsumableEffect.calculateConsumableDamage(true);
        (int id, float health, int physic, int energy, bool all, (Attr, float)[] change)[] table =
        {
            (300, f, 0, 0, false, null), (301, -f, 0, 0, false, null),
            (302, 0, 0, 0, false, new[] { (Attr.PhysicAttack, 1 + f) }), (303, 0, 0, 0, false, new[] { (Attr.PhysicAttack, 1 - f) }),
            (304, 0, 0, 0, false, new[] { (Attr.EnergyAttack, 1 + f) }), (305, 0, 0, 0, false, new[] { (Attr.EnergyAttack, 1 - f) }),
            (306, 0, 0, 0, false, new[] { (Attr.PhysicDefence, d) }), (307, 0, 0, 0, false, new[] { (Attr.PhysicDefence, -d) }),
            (308, 0, 0, 0, false, new[] { (Attr.EnergyDefence, d) }), (309, 0, 0, 0, false, new[] { (Attr.EnergyDefence, -d) }),
            (310, 0, 0, 0, false, new[] { (Attr.AttackSpeed, 1 - f) }), (311, 0, 0, 0, false, new[] { (Attr.AttackSpeed, 1 + f) }),
            (312, 0, single, 0, false, null), (313, 0, multiple, 0, true, null), (314, 0, 0, single, false, null), (315, 0, 0, multiple, true, null),
            (316, 0, 0, 0, false, null), (317, 0, 0, 0, false, null),
            (318, 0, 0, 0, false, new[] { (Attr.PhysicAttack, 1 + f), (Attr.AttackSpeed, 1 - f) }),
            (319, 0, 0, 0, false, new[] { (Attr.EnergyAttack, 1 + f), (Attr.AttackSpeed, 1 - f) }),
            (320, f, 0, 0, false, new[] { (Attr.PhysicDefence, d) }), (321, f, 0, 0, false, new[] { (Attr.EnergyDefence, d) }),
            (322, 0, 0, 0, false, new[] { (Attr.PhysicAttack, 1 - f), (Attr.AttackSpeed, 1 + f) }),
            (323, 0, 0, 0, false, new[] { (Attr.EnergyAttack, 1 - f), (Attr.AttackSpeed, 1 + f) }),
            (324, -f, 0, 0, false, new[] { (Attr.PhysicDefence, -d) }), (325, -f, 0, 0, false, new[] { (Attr.EnergyDefence, -d) }),
        };
        // The table's ids must match every consumable in the item database, in the same order, so
        // a new consumable fails here until it has a row.
        Assert.Equal(DataBases.itemDatabase.itemList.Where(i => i.itemType == Item.ItemType.Consumable).Select(i => i.itemId), table.Select(t => t.id));

        foreach (var c in table)
        {
            // Each item's targetType picks the target: the second enemy for enemy items, the
            // second friend for the others.
            bool onEnemy = DataBases.itemDatabase.GetItemById(c.id).targetType == Character.CharacterType.Enemies;
            GameObject target = onEnemy ? Enemies[1] : Friends[1];
            // Healing rows first take half the target's maximum health, so that the heal can show
            // instead of being capped at full health.
            if (c.health > 0) Stats(target).TakeDamage(Stats(target).GetMaxHealth() / 2, Damage.Pure, null, false);
            GameObject[] hit = c.all ? Enemies.ToArray() : new[] { target };
            int[] health = hit.Select(g => Stats(g).health).ToArray();
            float[] before = (float[])Stats(target).characterAttributes.Clone();

            Stats(target).ApplyConsumableEffect(c.id);

            int max = Stats(target).GetMaxHealth();
            for (int i = 0; i < hit.Length; i++)
            {
                CharacterStats s = Stats(hit[i]);
                // The health change uses the target's maximum, truncated: a maximum of 200 and a
                // fraction of 0.25 heal 50; damage rows subtract at least 1 after defence from
                // each enemy hit.
                int expected = health[i] + (int)(max * c.health);
                if (c.physic > 0) expected -= Mathf.Max(1, c.physic - CharacterStats.Round(s.characterAttributes[2]));
                if (c.energy > 0) expected -= Mathf.Max(1, c.energy - CharacterStats.Round(s.characterAttributes[3]));
                Assert.True(expected == s.health, c.id + ": health " + s.health + ", expected " + expected);
            }
            float[] after = (float[])before.Clone();
            // Defence changes add (int)value, and every other change multiplies: row 302 with f at
            // 0.2 multiplies physic attack by 1.2.
            foreach (var (attribute, value) in c.change ?? new (Attr, float)[0])
                if (attribute == Attr.PhysicDefence || attribute == Attr.EnergyDefence) after[(int)attribute] += (int)value;
                else after[(int)attribute] *= value;
            Assert.True(after.Zip(Stats(target).characterAttributes, (x, y) => Mathf.Abs(x - y) < 1e-4f).All(b => b), c.id + ": attributes");
            // Only row 316 stuns and only row 317 makes invincible; usingConsumable is set exactly
            // for the rows with durable changes.
            Assert.Equal(c.id == 316, States(target).isStunned);
            Assert.Equal(c.id == 317, States(target).isInvincible);
            Assert.Equal(c.change != null, States(target).usingConsumable);

            // The component is read before the wait, so that it can still be removed afterwards.
            ConsumableEffect effect = target.GetComponent<ConsumableEffect>();
            p.Wait(0.05f);
            // After a short wait, only the durable consumables keep a ConsumableEffect on their
            // target.
            Assert.Equal(c.change != null, target.GetComponent<ConsumableEffect>() != null);
            if (c.change != null) effect.RemoveEffect();
            // Removing the effect and then restoring the states must bring every attribute back to
            // its value from before the item.
            States(target).RestoreCharacter();
            p.Wait(0.05f);
            Assert.True(before.Zip(Stats(target).characterAttributes, (x, y) => Mathf.Abs(x - y) < 1e-4f).All(b => b), c.id + ": undone");
            Assert.False(States(target).usingConsumable);
            // Health is restored on all hit characters, so the next row starts from restored
            // health.
            foreach (GameObject g in hit) Stats(g).RestoreHealth();
        }
    }

    [Fact]
    public void Consumables_DurableEndsAfterItsTime_ANewOneReplacesTheOld()
    {
        using var p = new Play();
        p.ToReady();
        CharacterStats s = Stats(Friends[2]);
        float[] original = (float[])s.characterAttributes.Clone();
        float f = ConsumableEffect.consumablesfactor;
        s.ApplyConsumableEffect(302);
        p.Wait(10);
        // The second consumable, given at 10 s, puts physic attack back at once and raises energy
        // attack by f.
        s.ApplyConsumableEffect(304);   // replaces the physic one
        Assert.Equal(original[0], s.characterAttributes[0], 4);
        Assert.Equal(original[1] * (1 + f), s.characterAttributes[1], 4);
        // At 39.9 s the effect is still on and at 40.1 s it is gone, so its 30 s run from the
        // replacing consumable, not from the first one.
        p.Wait(29.9f);
        Assert.True(s.GetComponent<AlteredStates>().usingConsumable);
        Assert.True(On("FriendPortrait3/States/UsingConsumable"));
        p.Wait(0.2f);
        Assert.Equal(original, s.characterAttributes, (x, y) => Mathf.Abs(x - y) < 1e-4f);
        Assert.Null(s.GetComponent<ConsumableEffect>());
        Assert.False(On("FriendPortrait3/States/UsingConsumable"));
    }
}
