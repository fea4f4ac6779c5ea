// The Game scene's databases: the cast of DESIGN.md as character prefabs, the effect prefabs, the
// background groups, and the items, which ItemDatabase loads with its own commands once DataBases
// is awake (as they were run in Unity's editor).
using System.Collections.Generic;
using UnityEngine;
using static Kit;
using Kind = Character.CharacterType;
using Damage = CharacterStats.DamageType;
using Attr = CharacterStats.AttributesEnum;

/// <summary>
/// Builds the Game scene's data components on one object: ItemDatabase, whose sprite and item
/// loading is deferred to an OnAwake action, then CharacterDatabase filled with one prefab per
/// Member row, EffectDatabase with one sprite prefab per effect name, and BackgroundDatabase with
/// four zone groups. Prefab turns a Member into a character prefab. It hands off to Effects and
/// AddEffect for the effect children, and to Abilities for the per-id ability components and the
/// listeners or animation events that drive them. Only Build reads the three Member tables, and
/// each row's stats array is cloned into the prefab's CharacterStats.
/// </summary>
public static class Cast
{
    /// <summary>Attributes: physic and energy attack, physic and energy defence, vitality, seconds per action, critic %, dodge %.</summary>
    sealed record Member(int id, string name, Kind type, bool leader, Damage damage, bool multiple, int appears, float[] stats);

    /// <summary>
    /// Every row's type differs from Kind.Enemies, which is what makes Prefab treat it as a friend;
    /// of these ids only 2, 3 and 6 have a case in Abilities.
    /// </summary>
    static readonly Member[] Friends =
    {
        new(0, "Explorer", Kind.Explorer, true, Damage.Energy, false, 1, new float[] { 0, 14, 3, 4, 120, 3, 10, 5 }),
        new(1, "Military", Kind.Military, true, Damage.Physic, false, 1, new float[] { 14, 0, 4, 3, 130, 3, 10, 5 }),
        new(2, "Agent", Kind.Agent, false, Damage.Physic, false, 1, new float[] { 12, 0, 3, 3, 100, 2.5f, 15, 15 }),
        new(3, "Professor", Kind.Professor, false, Damage.Energy, false, 1, new float[] { 0, 12, 2, 4, 90, 3, 10, 5 }),
        new(4, "Mystic", Kind.Mystic, false, Damage.Energy, true, 1, new float[] { 0, 8, 2, 5, 90, 3.5f, 5, 5 }),
        new(5, "Robot", Kind.Robot, false, Damage.Physic, true, 1, new float[] { 8, 0, 5, 2, 120, 3.5f, 5, 0 }),
        new(6, "Paramedic", Kind.Paramedic, false, Damage.Physic, false, 1, new float[] { 9, 0, 3, 3, 100, 3, 5, 5 }),
    };

    /// <summary>
    /// Every row has type Kind.Enemies, so Prefab builds them as enemies; ids 101 and 102 are
    /// matched by Abilities, so renumbering a row drops its ability component.
    /// </summary>
    static readonly Member[] Melee =
    {
        new(100, "VineWarrior", Kind.Enemies, true, Damage.Physic, false, 1, new float[] { 9, 0, 3, 2, 320, 3.5f, 5, 5 }),
        new(101, "StoneConstruct", Kind.Enemies, true, Damage.Physic, false, 5, new float[] { 12, 0, 5, 3, 340, 4, 5, 0 }),
        new(102, "IronSentinel", Kind.Enemies, true, Damage.Physic, false, 10, new float[] { 12, 0, 5, 4, 320, 3.5f, 10, 5 }),
    };

    /// <summary>
    /// Ids 103 to 108, each with its own case in Abilities; appears is copied to
    /// Character.appearsInLevel, e.g. 15 for JadeWitch.
    /// </summary>
    static readonly Member[] Range =
    {
        new(103, "VenomArcher", Kind.Enemies, false, Damage.Physic, false, 1, new float[] { 7, 0, 2, 2, 210, 3.5f, 5, 10 }),
        new(104, "HexShaman", Kind.Enemies, false, Damage.Energy, false, 1, new float[] { 0, 7, 2, 3, 210, 3.5f, 5, 5 }),
        new(105, "ThunderDrummer", Kind.Enemies, false, Damage.Physic, false, 3, new float[] { 7, 0, 3, 2, 220, 4, 5, 5 }),
        new(106, "GoldenDisc", Kind.Enemies, false, Damage.Energy, false, 8, new float[] { 0, 8, 3, 3, 220, 3.5f, 5, 5 }),
        new(107, "StoneIdol", Kind.Enemies, false, Damage.Energy, false, 12, new float[] { 0, 9, 4, 2, 240, 4, 5, 0 }),
        new(108, "JadeWitch", Kind.Enemies, false, Damage.Energy, false, 15, new float[] { 0, 9, 2, 4, 240, 4, 10, 10 }),
    };

    /// <summary>The effects that ConsumableEffect and StoneIdol instantiate by name.</summary>
    static readonly string[] EffectNames = { "Effect03_05", "Effect04_03", "Effect04_04", "Effect06_01", "Effect06_02", "Effect06_03", "Effect06_06", "Effect07_04" };

    /// <summary>
    /// The character, effect and background lists are complete when Build returns, while the item
    /// database stays empty until its OnAwake action runs.
    /// </summary>
    public static void Build(GameObject dataBases)
    {
        ItemDatabase items = dataBases.AddComponent<ItemDatabase>();
        // The lambda captures items and runs only when the OnAwake component wakes, so item
        // loading happens after Build has returned, with sprites loaded before items.
        dataBases.AddComponent<OnAwake>().action = () =>
        {
            items.LoadSprites();
            items.LoadItems();
        };

        CharacterDatabase characters = dataBases.AddComponent<CharacterDatabase>();
        // Each list receives its prefabs in table order, so a character's list index equals its
        // row position, e.g. Explorer first among friends and VineWarrior first among melee
        // enemies.
        foreach (Member m in Friends) characters.friendsPrefabsList.Add(Prefab(m));
        foreach (Member m in Melee) characters.meleeEnemiesPrefabsList.Add(Prefab(m));
        foreach (Member m in Range) characters.rangeEnemiesPrefabsList.Add(Prefab(m));

        EffectDatabase effects = dataBases.AddComponent<EffectDatabase>();
        // Each effect is a prefab named after its string that shows the sprite of the same name,
        // added in EffectNames order.
        foreach (string name in EffectNames)
        {
            GameObject effect = Engine.NewPrefab(name);
            effect.AddComponent<SpriteRenderer>().sprite = Art(name);
            effects.effectsList.Add(effect);
        }

        BackgroundDatabase backgrounds = dataBases.AddComponent<BackgroundDatabase>();
        // Four zones with their level numbers; each group gets two sprites per layer, named zone,
        // layer and index, e.g. JungleFront1, JungleFront2, JungleMiddle1, six per zone in all.
        foreach (var (zone, level) in new[] { ("Jungle", 1), ("Cave", 11), ("Ruins", 21), ("Temple", 31) })
        {
            var group = new BackGroundGroup { zoneName = zone, level = level };
            for (int i = 1; i <= 2; i++)
            {
                group.frontBgList.Add(Art(zone + "Front" + i));
                group.middleBgList.Add(Art(zone + "Middle" + i));
                group.backBgList.Add(Art(zone + "Back" + i));
            }
            backgrounds.backgroundGroups.Add(group);
        }
    }

    /// <summary>
    /// A character prefab: tag, collider, sprite, animator ("Attack" throws the effect), Character,
    /// CharacterStats, CharacterInAction, AlteredStates, Equipment (friends), ColorModifier, EnemyIA
    /// (enemies), its abilities and the effect children (friends: 0 attack effect, 1 support effect,
    /// 2 effect; enemies: 0 attack effect, 1 effect; a multiple attacker's have one child per enemy).
    /// </summary>
    static GameObject Prefab(Member m)
    {
        // Any type other than Kind.Enemies counts as a friend; this flag decides the tag, the
        // Equipment and EnemyIA components and whether a SupportEffect child is made.
        bool friend = m.type != Kind.Enemies;
        GameObject go = Engine.NewPrefab(m.name);
        go.tag = friend ? "Friend" : "Enemy";
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        // Nearly as wide as the 5 units between places, so that a projectile at x3 speed (up to 9.5
        // units a frame) cannot pass through its target; a touch at a character's middle still meets its own box only.
        box.offset = new Vector2(0, 3);
        // With offset (0, 3) and size (9, 6) the box spans x from -4.5 to 4.5 and y from 0 to 6
        // around the character's position.
        box.size = new Vector2(9, 6);
        go.AddComponent<SpriteRenderer>().sprite = Art(m.name);
        Animator animator = go.AddComponent<Animator>();

        Character c = go.AddComponent<Character>();
        c.characterId = m.id;
        c.characterName = m.name;
        c.characterType = m.type;
        c.isLeader = m.leader;
        // The portrait and the world sprite share the sprite named after the character; the attack
        // image adds "Attack", e.g. ExplorerAttack.
        c.portraitImg = Art(m.name);
        c.attackImg = Art(m.name + "Attack");
        c.appearsInLevel = m.appears;

        CharacterStats stats = go.AddComponent<CharacterStats>();
        // Cloned so that writing a prefab's attributes never changes the shared array in the
        // Member table.
        stats.characterAttributes = (float[])m.stats.Clone();
        stats.damageType = m.damage;
        stats.hasMultipleAttack = m.multiple;
        // Starting health is the Vitality entry of the stats array, truncated to an int.
        stats.health = (int)m.stats[(int)Attr.Vitality];

        CharacterInAction action = go.AddComponent<CharacterInAction>();
        action.lengthAnimation = 0.5f;
        action.attackClip = new AudioClip(m.name + "Attack", 0.3f);
        // The animator's Attack clip gets an event 0.3 seconds in that calls ThrowEffect on this
        // CharacterInAction.
        animator.AddEvent("Attack", 0.3f, action, nameof(CharacterInAction.ThrowEffect));

        go.AddComponent<AlteredStates>();
        if (friend) go.AddComponent<Equipment>().size = 5;
        go.AddComponent<ColorModifier>();
        if (!friend) go.AddComponent<EnemyIA>();
        // Runs after CharacterStats and CharacterInAction exist, because several abilities add
        // listeners to their events.
        Abilities(m.id, go, stats, action, animator);

        // These calls fix the sibling order of the effect children, so reordering them changes the
        // indexes the children are found at.
        Effects(go, "AttackEffect", m, false);
        // SupportEffect is built with no Member, so it is never split into four, even for a
        // multiple attacker.
        if (friend) Effects(go, "SupportEffect", null, false);
        Effects(go, "Effect", m, true);
        return go;
    }

    /// <summary>An effect child: inactive, or for a multiple attacker an active holder of four inactive ones.</summary>
    static void Effects(GameObject character, string name, Member m, bool projectile)
    {
        // A null Member counts as a single attacker.
        bool multiple = m != null && m.multiple;
        // The holder is active only when it holds the four sub-effects; a single effect is the
        // holder itself and starts inactive.
        GameObject holder = Obj(name, character, multiple);
        if (!multiple) AddEffect(holder, projectile);
        else for (int i = 1; i <= 4; i++) AddEffect(Obj(name + i, holder, false), projectile);
    }

    static void AddEffect(GameObject go, bool projectile)
    {
        // The sprite is looked up by the object's own name, e.g. AttackEffect2 for a multiple
        // attacker's second sub-effect.
        go.AddComponent<SpriteRenderer>().sprite = Art(go.name);
        // Only the projectile children named Effect get a collider and an Effect component;
        // AttackEffect and SupportEffect stay sprites only.
        if (!projectile) return;
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Effect>();
    }

    /// <summary>The ability components with their values, and the events that call them.</summary>
    static void Abilities(int id, GameObject go, CharacterStats stats, CharacterInAction action, Animator animator)
    {
        // Dispatches on the Member id; ids with no case here (0, 1, 4, 5 and 100) get no ability
        // component and no extra events.
        switch (id)
        {
            case 2:
                Agent agent = go.AddComponent<Agent>();
                agent.criticMultiplier = 1.25f;
                agent.scriptCInAction = action;
                // Agent's support runs through a Support animation event at 0.3 seconds rather
                // than through a listener.
                animator.AddEvent("Support", 0.3f, action, nameof(CharacterInAction.AgentSupportFunction));
                break;
            case 3:
                Professor professor = go.AddComponent<Professor>();
                professor.stunnedTime = 2;
                professor.stunProbability = 0.3f;
                professor.scriptCInAction = action;
                // Stunning is called after every attack through OnAfterAttack.
                action.OnAfterAttack.AddListener(professor.Stunning);
                break;
            case 6:
                go.AddComponent<ParamedicSupport>().timeForAddHealth = 5;
                animator.AddEvent("Support", 0.3f, action, nameof(CharacterInAction.ParamedicFunction));
                break;
            case 101:
                StoneConstruct construct = go.AddComponent<StoneConstruct>();
                construct.healthToActivate = 0.5f;
                construct.maxAttackIncreased = 1.5f;
                // StoneConstruct checks every damage taken through onDamageTaken, with
                // healthToActivate 0.5 and maxAttackIncreased 1.5.
                stats.onDamageTaken.AddListener(construct.CheckDamage);
                break;
            case 102:
                MetalWarrior warrior = go.AddComponent<MetalWarrior>();
                warrior.damageMultiplierStep = 1.1f;
                // CheckAttack runs before every attack, with a damage step of 1.1.
                action.OnBeforeAttack.AddListener(warrior.CheckAttack);
                break;
            case 103:
                // Ids 103, 104, 105 and 108 share AttackAbility, each setting a different group of
                // its fields; fields left unset keep their defaults.
                AttackAbility poison = go.AddComponent<AttackAbility>();
                poison.canPoison = true;
                poison.poisonProbability = 0.5f;
                poison.poisonTime = 9;
                poison.poisonDamageFactor = 1;
                break;
            case 104:
                AttackAbility curse = go.AddComponent<AttackAbility>();
                curse.canCurse = true;
                curse.curseProbability = 0.4f;
                curse.curseTime = 10;
                break;
            case 105:
                AttackAbility drum = go.AddComponent<AttackAbility>();
                drum.canStun = true;
                drum.stunProbability = 0.25f;
                drum.stunTime = 2;
                drum.canAttackAdyacents = true;
                break;
            case 106:
                GoldenDisc disc = go.AddComponent<GoldenDisc>();
                disc.damageFactor = 1.1f;
                // RestoreDamage runs after every attack, paired with a damage factor of 1.1.
                action.OnAfterAttack.AddListener(disc.RestoreDamage);
                break;
            case 107:
                StoneIdol idol = go.AddComponent<StoneIdol>();
                idol.healthToStartCharge = 0.3f;
                idol.timeToExplote = 5;
                idol.damageFactor = 2;
                // CheckCharge runs on every damage taken, with healthToStartCharge 0.3,
                // timeToExplote 5 and damageFactor 2.
                stats.onDamageTaken.AddListener(idol.CheckCharge);
                break;
            case 108:
                AttackAbility witch = go.AddComponent<AttackAbility>();
                witch.modifyAttributes = true;
                // Factors of 0.8 for both attack attributes and 1.2 for AttackSpeed.
                witch.attributes = new List<AttackAbility.AlteredAttribute>
                {
                    new() { attribute = Attr.PhysicAttack, factor = 0.8f },
                    new() { attribute = Attr.EnergyAttack, factor = 0.8f },
                    new() { attribute = Attr.AttackSpeed, factor = 1.2f },
                };
                break;
        }
    }
}
