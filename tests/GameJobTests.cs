// Jobs 9 to 16 of JOBS.md: the game scene from the intro document to the consumables in battle.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// Walks the game scene through clicks, touches and drags, from the intro document to battle
/// orders, enemy targeting, abilities and consumables.
/// </summary>
public class GameJobTests
{
    /// <summary>
    /// The selection screen marks chosen characters by setting their portrait alpha to 0.5;
    /// unchosen ones stay at 1.
    /// </summary>
    static float Alpha(string portrait) => Get<Image>(portrait).color.a;
    /// <summary>
    /// Character ids of the Portrait components under the choose panel, in hierarchy order;
    /// CharacterPortrait#n is the n-th of these.
    /// </summary>
    static int[] ChoosePanelIds() => Managers.selectionGUIManager.portraitsPanel.GetComponentsInChildren<Portrait>().Select(x => x.characterId).ToArray();

    [Fact]
    public void J09_IntroDocument_OpensANewGame_ItsContinueUnlocksAndSavesIt()
    {
        using var p = new Play();
        p.NewGame();
        Assert.True(On("Documents"));
        // The university line is already shown; the document body needs WaitWritten before it
        // equals the first typewriter text.
        Assert.Equal(Texts().otherTexts.university, Text("UniversityText"));
        p.WaitWritten();
        Assert.Equal(Texts().typewritterTexts[0], Text("DocumentText"));
        Assert.Equal(Texts().otherTexts.extraTextsList[0], Text("ExtraText"));
        // With one document unlocked, only the first right mark shows as current, and no second
        // right mark or left mark is on.
        Assert.True(On("RightMark1/Current") && !On("RightMark2") && !On("LeftMark1"));
        // DocumentsSaved moves from 0 to 1 with the continue click, and the binary file then
        // unlocks only the first document.
        Assert.Equal(0, PlayerPrefs.GetInt("DocumentsSaved"));

        p.Do("click DocumentsContinue");
        Assert.True(!On("Documents") && On("Selection") && Friends.Count == 0);
        Assert.Equal(1, PlayerPrefs.GetInt("DocumentsSaved"));
        Assert.Equal(new[] { true, false, false, false, false }, DocumentsData.LoadBinary("Documents").documentsUnlocked);
        // After a restart the documents button can be pressed, because the saved documents survive
        // the restart.
        p.Restart();
        Assert.True(p.CanPress("DocumentsButton"));
    }

    [Fact]
    public void J10_LeaderSelection_InfoJoinReplaceLeaveAndBack()
    {
        using var p = new Play();
        p.NewGame();
        p.Do("click DocumentsContinue");
        // Only ids 0 and 1 are offered as leaders. Join and Continue stay off until a portrait is
        // chosen.
        Assert.Equal(new[] { 0, 1 }, ChoosePanelIds());
        Assert.False(p.CanPress("JoinButton") || p.CanPress("SelectionContinue"));

        // Portrait #2 holds id 1, whose texts are looked up by characterId.
        p.Do("click CharacterPortrait#2");
        CharacterTexts military = Texts().characterTextsList.Find(c => c.characterId == 1);
        Assert.Equal(military.characterName, Text("CharacterName"));
        // Both sides are reduced to plain text: the source drops "c_x[" and "]c_end" markers and
        // turns "#nl" into a newline, while the shown text drops color tags. For example,
        // "c_x[Fire]c_end#nl" and "<color=#f00>Fire</color>\n" both become "Fire\n".
        Assert.Equal(Regex.Replace(military.lore, @"c_\w+\[|\]c_end", "").Replace("#nl", "\n"), Regex.Replace(Text("Lore"), "</?color[^>]*>", ""));
        float[] stats = Stats(DataBases.characterDatabase.GetFriendById(1)).characterAttributes;
        // Attribute 0 is shown as physic attack and attribute 4 as vitality. This character shows
        // the physic row and icon, but not the energy ones.
        Assert.Equal((stats[0].ToString(), stats[4].ToString()), (Text("ValuePhysicAttack"), Text("ValueVitality")));
        Assert.True(On("PhysicAttackRow") && On("PhysicIcon") && !On("EnergyAttackRow") && !On("EnergyIcon"));

        // Joining makes id 1 the leader, with the "Military" sprite, a dimmed choice portrait, and
        // the join text switched to leave.
        p.Do("click JoinButton");
        Assert.Equal(1, Managers.selectionManager.leaderId);
        Assert.Equal("Military", Get<Image>("LeaderPortrait").sprite.name);
        Assert.Equal((1f, 0.5f), (Alpha("CharacterPortrait#1"), Alpha("CharacterPortrait#2")));
        Assert.Equal(Texts().menuButtonTexts.leave, Text("JoinText"));
        Assert.True(p.CanPress("JoinButton") && p.CanPress("SelectionContinue"));

        p.Do("click CharacterPortrait#1");   // a new leader replaces the old one
        p.Do("click JoinButton");
        Assert.Equal(0, Managers.selectionManager.leaderId);
        Assert.Equal((0.5f, 1f), (Alpha("CharacterPortrait#1"), Alpha("CharacterPortrait#2")));
        Assert.Equal("Explorer", Get<Image>("LeaderPortrait").sprite.name);

        p.Do("click LeaderPortrait");        // leave through the team's portrait
        p.Do("click JoinButton");
        // Leaving resets leaderId to -1, disables the leader image, clears the name and restores
        // the portrait alpha to 1.
        Assert.Equal((-1, false, "", 1f), (Managers.selectionManager.leaderId, Get<Image>("LeaderPortrait").enabled, Text("CharacterName"), Alpha("CharacterPortrait#1")));
        Assert.False(p.CanPress("JoinButton") || p.CanPress("SelectionContinue"));

        p.Do("click SelectionBack");
        Assert.Equal(Scenes.Menu, Scene);
    }

    [Fact]
    public void J11_CompanionSelection_ThreeCompanions_Back_ContinueMakesFriendsSavesAndFights()
    {
        using var p = new Play();
        p.NewGame();
        p.Do("click DocumentsContinue");
        p.Do("click CharacterPortrait#1");
        p.Do("click JoinButton");
        p.Do("click SelectionContinue");
        Assert.Equal(Texts().selectionGUITexts.chooseCompanions, Text("ChooseText"));
        // With leader 0 chosen, the panel offers ids 2 to 6 as companions.
        Assert.Equal(new[] { 2, 3, 4, 5, 6 }, ChoosePanelIds());
        p.Do("click LeaderPortrait");   // the leader can't leave now
        Assert.False(p.CanPress("JoinButton"));

        // Continue stays off until the third companion joins. Portraits #1 to #3 hold ids 2, 3 and
        // 4.
        foreach (int i in new[] { 1, 2, 3 })
        {
            Assert.False(p.CanPress("SelectionContinue"));
            p.Do("click CharacterPortrait#" + i);
            p.Do("click JoinButton");
        }
        Assert.Equal(new[] { 2, 3, 4 }, Managers.selectionManager.scortIds);
        Assert.True(p.CanPress("SelectionContinue"));
        p.Do("click CharacterPortrait#4");   // the team is full
        Assert.False(p.CanPress("JoinButton"));

        // Removing the middle escort leaves -1 in its slot instead of shifting the others, which
        // turns Continue off again.
        p.Do("click EscortPortrait2");
        p.Do("click JoinButton");
        Assert.Equal(new[] { 2, -1, 4 }, Managers.selectionManager.scortIds);
        Assert.False(Get<Image>("EscortPortrait2").enabled);
        Assert.False(p.CanPress("SelectionContinue"));
        // Portrait #4 (id 5) fills the empty middle slot, giving 2, 5, 4.
        p.Do("click CharacterPortrait#4");
        p.Do("click JoinButton");
        Assert.Equal(new[] { 2, 5, 4 }, Managers.selectionManager.scortIds);
        Assert.Equal("Robot", Get<Image>("EscortPortrait2").sprite.name);

        // Back returns to leader selection with its text and panel. The first continue then leads
        // back to companion selection, where nothing is saved yet.
        p.Do("click SelectionBack");
        Assert.Equal(GameManager.GamePhase.LeaderSelection, Managers.gameManager.phase);
        Assert.Equal(Texts().selectionGUITexts.chooseLeader, Text("ChooseText"));
        Assert.Equal(new[] { 0, 1 }, ChoosePanelIds());
        p.Do("click SelectionContinue");
        Assert.Equal(0, PlayerPrefs.GetInt("GameSaved"));
        p.Do("click SelectionContinue");

        // Going back kept the escorts. Friends are ordered leader first, then escorts by slot, and
        // the save records level 1, 0 coins and that same order.
        Assert.Equal(GameManager.GamePhase.Battle, Managers.gameManager.phase);
        Assert.Equal(new[] { 0, 2, 5, 4 }, Friends.Select(f => f.GetComponent<Character>().characterId));
        Assert.True(!On("Selection") && On("Battle"));
        Assert.Equal(1, PlayerPrefs.GetInt("GameSaved"));
        GameData saved = GameData.LoadBinary("GameData");
        Assert.Equal((1, 0), (saved.level, saved.coins));
        Assert.Equal(new[] { 0, 2, 5, 4 }, saved.charactersSelected);
    }

    [Fact]
    public void J12_BattleStart_BackgroundEnemiesPortraitsWalkAndReadyPanel()
    {
        using var p = new Play();
        p.NewGame();
        p.Do("click DocumentsContinue");
        p.Do("call GameManager.SkipSelection");

        // The backgrounds come from the first background group's front and back lists.
        BackGroundGroup jungle = DataBases.backgroundDatabase.backgroundGroups[0];
        Assert.Contains(Get<SpriteRenderer>("FrontBg").sprite, jungle.frontBgList);
        Assert.Contains(Get<SpriteRenderer>("BackBg").sprite, jungle.backBgList);

        CharacterDatabase db = DataBases.characterDatabase;
        GameObject[] expected = { db.meleeEnemiesPrefabsList[0], db.rangeEnemiesPrefabsList[0], db.rangeEnemiesPrefabsList[1] };
        // The first three enemies are always the first melee prefab and the first two range
        // prefabs. The fourth is some range prefab allowed at level 1.
        Assert.Equal(expected.Select(Id), Enemies.Take(3).Select(Id));
        Assert.Contains(db.rangeEnemiesPrefabsList.Where(e => e.GetComponent<Character>().appearsInLevel <= 1), e => Id(e) == Id(Enemies[3]));
        // For each of the four pairs, attack is kept from the prefab, health starts full, both
        // sides take the jungle colour, and portrait i+1 points at the i-th character.
        for (int i = 0; i < 4; i++)
        {
            GameObject enemy = Enemies[i];
            float[] prefab = Stats(db.rangeEnemiesPrefabsList.Concat(db.meleeEnemiesPrefabsList).First(e => Id(e) == Id(enemy))).characterAttributes;
            Assert.Equal(prefab[4] * 0.6f, Stats(enemy).characterAttributes[4], 3);   // level 1 enemies have 60% vitality
            Assert.Equal(prefab[0], Stats(enemy).characterAttributes[0]);
            Assert.Equal(Stats(enemy).GetMaxHealth(), Stats(enemy).health);
            Assert.Equal(DataBases.colorDatabase.jungleColor, enemy.GetComponent<SpriteRenderer>().color);
            Assert.Equal(DataBases.colorDatabase.jungleColor, Friends[i].GetComponent<SpriteRenderer>().color);
            Assert.Same(enemy, Get<Portrait>("EnemyPortrait" + (i + 1)).characterObj);
            Assert.Same(Friends[i], Get<Portrait>("FriendPortrait" + (i + 1)).characterObj);
        }

        // The Ready panel is still off at 4.5 s and on by 5 s.
        p.Wait(4.5f);
        Assert.False(On("Ready"));
        p.Wait(0.5f);
        Assert.True(On("Ready"));
        Assert.Equal(23.5f, Managers.friendsManager.transform.position.x, 0.3f);   // 4.7 s at 5 units a second
        // "#day" in the fight text is replaced with the day, which is 1 here.
        Assert.Equal(Texts().menuButtonTexts.fight.Replace("#day", "1"), Text("FightText"));
        Assert.False(BattleManager.inBattle);
        p.Do("click FightButton");
        Assert.True(BattleManager.inBattle);
        Assert.False(On("Ready"));
        p.Wait(1.1f);
        // 1.1 s after the fight starts, every enemy has a friend as its target.
        Assert.All(Enemies, e => Assert.Contains(Action(e).characterTarget, Friends));
    }

    /// <summary>
    /// Identifies a character object by the characterId of its Character component.
    /// </summary>
    static int Id(GameObject g) => g.GetComponent<Character>().characterId;

    [Fact]
    public void J13_Orders_AttackAndSupport_BarsFillAttacksHit()
    {
        using var p = new Play();
        p.Fight();
        GameObject explorer = Friends[0], agent = Friends[1], professor = Friends[2], mystic = Friends[3];
        // Health is taken before any order, for comparison once the attack has landed.
        int health = Stats(Enemies[0]).health;

        // Touching a friend shows its name in the friend info and marks it selected.
        p.Do("touch Explorer");
        Assert.Equal(Texts().characterTextsList.Find(c => c.characterId == 0).characterName, Text("FriendInfoName"));
        Assert.True(On("FriendSelected"));
        p.Do("touch " + Spec(Enemies[2]));   // the leader always attacks the first enemy
        Assert.Same(Enemies[0], Action(explorer).characterTarget);
        Assert.False(Action(explorer).isSupportAction);
        // The friend's portrait shows the portrait image of the enemy it targets.
        Assert.Equal(Enemies[0].GetComponent<Character>().portraitImg, Get<Portrait>("FriendPortrait1").targetPortraitImg.sprite);

        // Clicking an enemy portrait shows that enemy's health. Portraits can also give orders:
        // friend portrait 2, then enemy portrait 3, sends the agent at Enemies[2].
        p.Do("click EnemyPortrait3");
        Assert.Equal(Stats(Enemies[2]).health.ToString(), Text("EnemyInfoHealth"));
        p.Do("click FriendPortrait2");
        p.Do("click EnemyPortrait3");
        Assert.Same(Enemies[2], Action(agent).characterTarget);

        p.Do("touch Professor");
        p.Do("touch Mystic");   // a friend then another friend: support
        Assert.Same(mystic, Action(professor).characterTarget);
        Assert.True(Action(professor).isSupportAction);
        p.Wait(1);
        Assert.True(Get<Image>("FriendPortrait1/TimeBar").fillAmount > 0);
        // Attribute 5 holds a time in seconds (the item rules count -0.2 s per point on it). After
        // that time plus one second, the protection is on the mystic, the first enemy has lost
        // health and a battle number is showing.
        p.Wait(Stats(explorer).characterAttributes[5] + 1);
        Assert.NotNull(mystic.GetComponent<ProfessorProtection>());
        Assert.True(Stats(Enemies[0]).health < health);
        Assert.Contains(Engine.SceneObjects(), g => g.activeInHierarchy && g.GetComponent<BattleNum>() != null);
    }

    [Fact]
    public void J14_Enemies_PickTargetsByRoleAndDamage_AndChangeThem()
    {
        using var p = new Play();
        p.Fight();
        p.Wait(1.1f);
        // The modifier moves from the difficulty value toward 1 as the level ratio grows. A
        // non-leader's target must take at least the modifier times the damage any friend would.
        // For example, with a modifier of 0.8 and a friend who would take 100, the target must
        // take at least 80.
        float modifier = Mathf.Lerp(Managers.gameManager.GetDifficultyIAValue(), 1, Managers.gameManager.LevelRatio());
        foreach (GameObject enemy in Enemies)
        {
            GameObject target = Action(enemy).characterTarget;
            // An enemy leader always targets the friends' leader, Friends[0].
            if (enemy.GetComponent<Character>().isLeader)
                Assert.Same(Friends[0], target);
            else   // no friend would take much more damage than the one chosen
                Assert.All(Friends, f => Assert.True(Stats(enemy).AmountOfDamageMakeToCharacter(f) * modifier <= Stats(enemy).AmountOfDamageMakeToCharacter(target)));
            EnemyIA ia = enemy.GetComponent<EnemyIA>();
            // The 1.1 s already waited is why the lower bound is reduced by 1.2. With a
            // changeTargetTime of 10, the timer must lie between 6.3 and 12.5.
            Assert.InRange(ia._changeTimer, ia.changeTargetTime * 0.75f - 1.2f, ia.changeTargetTime * 1.25f);
        }

        EnemyIA first = Enemies[1].GetComponent<EnemyIA>();
        float timer = first._changeTimer;
        p.Wait(1);
        // The timer counts down in real seconds, checked to one decimal place.
        Assert.Equal(timer - 1, first._changeTimer, 1);
        p.Wait(first._changeTimer + 0.2f);   // its time to change comes
        // Once it runs out, the timer restarts somewhere between 0.75 and 1.25 times
        // changeTargetTime, allowing for the extra 0.2 s.
        Assert.InRange(first._changeTimer, first.changeTargetTime * 0.75f - 0.2f, first.changeTargetTime * 1.25f);

        // When the friends' leader dies, every enemy moves to an active friend, and the enemy
        // leader takes Friends[1].
        p.Do("call CharacterStats.Die @Explorer");
        Assert.False(Friends[0].activeSelf);
        Assert.All(Enemies, e => Assert.True(Action(e).characterTarget != null && Action(e).characterTarget.activeSelf));
        Assert.Same(Friends[1], Action(Enemies.First(e => e.GetComponent<Character>().isLeader)).characterTarget);
    }

    [Fact]
    public void J15_Abilities_PoisonAndCurseLandInBattle_AndShowOnPortraits()
    {
        using var p = new Play();
        p.Fight();
        p.Do("click SpeedButton");
        // Waits in half-second steps, at most 30 times, until one friend is poisoned and one is
        // damned. If neither happens in time, First below throws.
        for (int t = 0; t < 30 && !(Friends.Any(f => f.GetComponent<AlteredStates>().isPoisoned) && Friends.Any(f => f.GetComponent<AlteredStates>().isDamned)); t++)
            p.Wait(0.5f);

        GameObject poisoned = Friends.First(f => f.GetComponent<AlteredStates>().isPoisoned);
        GameObject cursed = Friends.First(f => f.GetComponent<AlteredStates>().isDamned);
        // Maps a friend to its portrait name by its index in Friends.
        string Portrait(GameObject f) => "FriendPortrait" + (Friends.IndexOf(f) + 1);
        Assert.True(On(Portrait(poisoned) + "/States/Poisoned"));
        // A curse shows both the damned and the attributes-reduced icons.
        Assert.True(On(Portrait(cursed) + "/States/Damned") && On(Portrait(cursed) + "/States/AttributesReduced"));
    }

    [Fact]
    public void J16_ConsumablesInBattle_ReadDragApplyOrReturn()
    {
        using var p = new Play();
        Item[] bought = p.SaveFromShop();   // a consumable for friends in slot 1, one for enemies in slot 2
        p.Wait(5);
        p.Do("click ConsumableSlot1");
        Assert.True(Get<Image>("ConsumableSlot1/Selected").enabled);
        // With color tags stripped, the info must state the factor as a percent and contain no
        // unreplaced '#' placeholder. For example, a factor of 0.25 must appear as "25".
        string info = Regex.Replace(Text("ConsumableInfo"), "</?color[^>]*>", "");
        Assert.Contains((ConsumableEffect.consumablesfactor * 100).ToString(), info);
        Assert.DoesNotContain("#", info);

        p.Do("drag ConsumableSlot1 Explorer");   // before the fight it comes back
        // The belt's first entry still holds bought[1].
        Assert.Equal(bought[1].itemId, Managers.battleManager.playerEquipment.itemList[0].itemId);
        p.Do("click FightButton");
        // Dragging the slot onto an enemy uses it there. The agent's consumable is used up and its
        // belt entry becomes -1.
        p.Do("drag ConsumableSlot1 " + Spec(Enemies[0]));   // a friend's consumable is no use on an enemy
        Assert.Equal(bought[1].itemId, Managers.battleManager.playerEquipment.itemList[0].itemId);

        p.Do("drag ConsumableSlot1 Agent");
        Assert.True(Friends[1].GetComponent<AlteredStates>().usingConsumable);
        Assert.False(Get<Slot>("ConsumableSlot1").hasItem);
        Assert.Equal(-1, Managers.battleManager.playerEquipment.itemList[0].itemId);
        p.Do("drag ConsumableSlot2 EnemyPortrait2");   // onto an enemy's portrait
        Assert.True(Enemies[1].GetComponent<AlteredStates>().usingConsumable);
        Assert.False(Get<Slot>("ConsumableSlot2").hasItem);
    }
}
