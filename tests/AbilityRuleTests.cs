// The characters' own abilities, worked on the Game scene's objects: the professor's stun and protection,
// the paramedic's and the agent's heals; the enemies' attack abilities, charge, streak, blast and scaling.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;
using Damage = CharacterStats.DamageType;

public class AbilityRuleTests
{
    static float[] Attributes(GameObject g) => (float[])Stats(g).characterAttributes.Clone();
    static bool Near(float[] x, float[] y) => x.Zip(y, (a, b) => Mathf.Abs(a - b) < 1e-3f).All(b => b);
    /// <summary>The damage a hit of that value and type does to g.</summary>
    static int Hit(int attack, Damage type, GameObject g) =>
        Mathf.Max(1, attack - CharacterStats.Round(Stats(g).characterAttributes[type == Damage.Physic ? 2 : 3]));

    /// <summary>The one enemy in the battle that has the ability (and passes the check).</summary>
    static GameObject With<T>(Func<T, bool> check = null) where T : Component =>
        Enemies.Single(e => e.GetComponent<T>() is T t && (check == null || check(t)));

    /// <summary>A saved game of that level and party continued: walked in, ready to fight.</summary>
    static void Level(Play p, int level, params int[] party)
    {
        p.ContinueAt(level, party);
        p.Wait(5);
    }

    [Fact]
    public void Friends_ProfessorStunsAndLosesHisProtectionOnAnAttack_HealsAreCapped()
    {
        using var p = new Play();
        Level(p, 1, 0, 2, 3, 6);
        GameObject explorer = Friends[0], agent = Friends[1], professor = Friends[2], paramedic = Friends[3], enemy = Enemies[0];

        // The professor's hit stuns its target by his probability; a stunned target's time is not renewed.
        Professor prof = professor.GetComponent<Professor>();
        Stats(enemy).characterAttributes[7] = 0;   // no dodge
        Action(professor).setCharacterTarget(enemy);
        prof.stunProbability = 0;
        Action(professor).AttackToMyEnemy(enemy);
        Assert.False(States(enemy).isStunned);
        prof.stunProbability = 1;
        Action(professor).AttackToMyEnemy(enemy);
        Assert.True(States(enemy).isStunned);
        p.Wait(prof.stunnedTime / 2);
        Action(professor).AttackToMyEnemy(enemy);
        p.Wait(prof.stunnedTime / 2 + 0.05f);
        Assert.False(States(enemy).isStunned);
        Action(professor).setCharacterTarget(null);

        // The paramedic heals her target by her factor, up to full health.
        CharacterStats x = Stats(explorer);
        int max = x.GetMaxHealth(), heal = (int)(max * Action(paramedic).factorHealing);
        x.TakeDamage(heal + 5, Damage.Pure, null, false);
        Action(paramedic).setCharacterTarget(explorer);
        Action(paramedic).ParamedicFunction();
        Assert.Equal(max - 5, x.health);
        Action(paramedic).ParamedicFunction();
        Assert.Equal(max, x.health);
        Action(paramedic).setCharacterTarget(null);

        // The agent's support heals herself by her factor, not her ally.
        CharacterStats a = Stats(agent);
        a.TakeDamage(a.GetMaxHealth() / 2, Damage.Pure, null, false);
        int h = a.health;
        Action(agent).setCharacterTarget(explorer);
        Action(agent).AgentSupportFunction();
        Assert.Equal((h + (int)(a.GetMaxHealth() * Action(agent).factorAgentHealing), max), (a.health, x.health));
        Action(agent).setCharacterTarget(null);

        // The protection given by a support order is taken away when the professor is ordered to attack.
        p.Do("click FightButton");
        p.Do("touch Professor");
        p.Do("touch Paramedic");
        p.Wait(Stats(professor).characterAttributes[5] + 0.1f);
        Assert.NotNull(paramedic.GetComponent<ProfessorProtection>());
        p.Do("touch Professor");
        p.Do("touch " + Spec(Enemies[0]));
        p.Wait(0.05f);
        Assert.Null(paramedic.GetComponent<ProfessorProtection>());
        Assert.Equal((false, Enemies[0]), (Action(professor).isSupportAction, Action(professor).characterTarget));
        p.Do("click MenuButton");   // paused
        int e = Stats(Enemies[1]).health;
        Stats(paramedic).TakeDamage(10, Damage.Physic, Enemies[1], false);
        Assert.Equal(e, Stats(Enemies[1]).health);   // nothing returned any more
    }

    [Fact]
    public void Enemies_DrummerStunsAndHitsNeighbours_WitchAltersHerTarget_SentinelsStreak()
    {
        using var p = new Play(11);
        Level(p, 15, 0, 2, 3, 4);   // this seed draws the sentinel (102), the witch (108) and a drummer (105)
        foreach (GameObject f in Friends) Stats(f).characterAttributes[7] = 0;   // no dodge
        GameObject explorer = Friends[0], agent = Friends[1], mystic = Friends[3];

        // The drummer stuns its target and hits the friends next to it with its attack.
        GameObject drummer = With<AttackAbility>(a => a.canStun);
        drummer.GetComponent<AttackAbility>().stunProbability = 1;
        Stats(drummer).characterAttributes[6] = 0;   // no critic
        int attack = Stats(drummer).GetAttackValue();
        int[] h = Friends.Select(f => Stats(f).health).ToArray();
        Action(drummer).setCharacterTarget(agent);
        Action(drummer).AttackToMyEnemy(agent);
        Assert.True(States(agent).isStunned);
        Assert.Equal(new[] { h[0] - Hit(attack, Damage.Physic, Friends[0]), h[1] - Hit(attack, Damage.Physic, Friends[1]),
            h[2] - Hit(attack, Damage.Physic, Friends[2]), h[3] }, Friends.Select(f => Stats(f).health));
        h = Friends.Select(f => Stats(f).health).ToArray();
        Action(drummer).setCharacterTarget(explorer);
        Action(drummer).AttackToMyEnemy(explorer);   // the first place has one neighbour
        Assert.Equal(new[] { h[0] - Hit(attack, Damage.Physic, Friends[0]), h[1] - Hit(attack, Damage.Physic, Friends[1]), h[2], h[3] },
            Friends.Select(f => Stats(f).health));

        // The witch alters her target's attributes once, and gives them back when she changes target.
        GameObject witch = With<AttackAbility>(a => a.modifyAttributes);
        AttackAbility spell = witch.GetComponent<AttackAbility>();
        float[] before = Attributes(mystic), altered = Attributes(mystic);
        foreach (var change in spell.attributes) altered[(int)change.attribute] *= change.factor;
        Action(witch).setCharacterTarget(mystic);
        Action(witch).AttackToMyEnemy(mystic);
        Action(witch).AttackToMyEnemy(mystic);
        Assert.True(Near(altered, Attributes(mystic)));
        Action(witch).setCharacterTarget(explorer);
        spell.CheckOldTarget();   // as EnemyIA.GetTarget does once it has chosen
        Assert.True(Near(before, Attributes(mystic)));

        // The sentinel's attack grows by its step with each hit on the same target; a new target resets it before its hit.
        GameObject sentinel = With<MetalWarrior>();
        Stats(sentinel).characterAttributes[6] = 0;   // no critic
        float step = sentinel.GetComponent<MetalWarrior>().damageMultiplierStep, physic = Stats(sentinel).characterAttributes[0];
        Action(sentinel).setCharacterTarget(mystic);
        for (int i = 0; i < 3; i++) Action(sentinel).AttackToMyEnemy(mystic);
        Assert.Equal(physic * step * step, Stats(sentinel).characterAttributes[0], 3);
        Action(sentinel).setCharacterTarget(explorer);
        int hx = Stats(explorer).health;
        Action(sentinel).AttackToMyEnemy(explorer);
        Assert.Equal(physic, Stats(sentinel).characterAttributes[0], 3);
        Assert.Equal(hx - Hit(Stats(sentinel).GetAttackValue(), Damage.Physic, explorer), Stats(explorer).health);
    }

    [Fact]
    public void Enemies_DiscCharges_ConstructScales_IdolBlastsAtLowHealth()
    {
        using var p = new Play();
        Level(p, 12, 0, 2, 3, 4);   // this seed draws the construct (101), the idol (107) and the disc (106)
        GameObject explorer = Friends[0];
        CharacterStats x = Stats(explorer);
        x.characterAttributes[7] = 0;   // no dodge

        // Each energy hit on the disc raises its energy attack by its factor; its next attack uses it, then it resets.
        GameObject disc = With<GoldenDisc>();
        CharacterStats d = Stats(disc);
        float f = disc.GetComponent<GoldenDisc>().damageFactor, energy = d.characterAttributes[1];
        d.TakeDamage(20, Damage.Energy, null, false);
        d.TakeDamage(20, Damage.Energy, null, false);
        d.TakeDamage(20, Damage.Physic, null, false);
        Assert.Equal(energy * f * f, d.characterAttributes[1], 3);
        d.characterAttributes[6] = 0;   // no critic
        int h = x.health, charged = d.GetAttackValue();
        Action(disc).setCharacterTarget(explorer);
        Action(disc).AttackToMyEnemy(explorer);
        Assert.Equal(h - Hit(charged, Damage.Energy, explorer), x.health);
        Assert.Equal(energy, d.characterAttributes[1], 3);

        // Under its health threshold the construct's physic attack grows as its health falls (replaced, not stacked).
        GameObject construct = With<StoneConstruct>();
        StoneConstruct sc = construct.GetComponent<StoneConstruct>();
        CharacterStats c = Stats(construct);
        float physic = c.characterAttributes[0], limit = c.GetMaxHealth() * sc.healthToActivate;
        c.TakeDamage(c.health - Mathf.CeilToInt(limit), Damage.Pure, null, false);
        Assert.Equal((false, physic), (sc.habilityActivated, c.characterAttributes[0]));
        foreach (float part in new[] { 0.8f, 0.4f })
        {
            c.TakeDamage(c.health - (int)(limit * part), Damage.Pure, null, false);
            Assert.Equal(physic * Mathf.Lerp(1, sc.maxAttackIncreased, 1 - c.health / limit), c.characterAttributes[0], 3);
        }

        // Under its threshold the idol charges; after its time it blasts the first friend and dies.
        GameObject idol = With<StoneIdol>();
        StoneIdol si = idol.GetComponent<StoneIdol>();
        CharacterStats s = Stats(idol);
        int edge = Mathf.CeilToInt(s.GetMaxHealth() * si.healthToStartCharge);
        s.TakeDamage(s.health - edge, Damage.Pure, null, false);
        Assert.False(si.charging);
        s.TakeDamage(1, Damage.Pure, null, false);
        Assert.True(si.charging);
        h = x.health;
        int blast = Hit((int)(s.GetAttackValue() * si.damageFactor), Damage.Energy, explorer);
        p.Wait(si.timeToExplote - 0.1f);
        Assert.Equal((false, h), (s.isDead, x.health));
        p.Wait(0.2f);
        Assert.Equal((true, h - blast), (s.isDead, x.health));
        Assert.DoesNotContain(idol, Enemies);
    }
}
