// The "Game" scene: its managers with their scene values, the player and the shop, the battlefield
// (camera, background, friends' and enemies' places) and the screens: selection, battle, shop phase,
// pause, merchant, game over, ready, full version, tutorial box and documents. The databases'
// content (the cast, effects, backgrounds, items) is in Cast.cs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// Builds every object of the Game scene in code: the common canvas, databases object and documents
/// from Scenes, the databases' content through Cast, the managers, the player and shop, the
/// background, and then the UI screens under the canvas. Each builder creates objects with Kit's
/// helpers and stores them in public fields of the manager given to it, so the managers hold
/// references instead of looking objects up. Order matters wherever one builder reads a field
/// another has set, as with the game over panel passed from PanelManager to BattleGUIManager.
/// Selection is built active; the other screens are built inactive.
/// </summary>
public static class GameScene
{
    public static void Build()
    {
        // BuildCommon returns the canvas and hands back the databases object and DocumentsManager
        // through out parameters; Cast.Build fills that object before any manager exists.
        GameObject canvas = Scenes.BuildCommon(out GameObject dataBases, out DocumentsManager documents);
        Cast.Build(dataBases);

        // Each manager sits on its own root object named after its type; the references kept here
        // are passed to the builders below.
        TutorialManager tutorial = Obj("TutorialManager").AddComponent<TutorialManager>();
        PanelManager panels = Obj("PanelManager").AddComponent<PanelManager>();
        Obj("SelectionManager").AddComponent<SelectionManager>();
        SelectionGUIManager selection = Obj("SelectionGUIManager").AddComponent<SelectionGUIManager>();
        BuildFriendsAndEnemies();
        BattleManager battle = Obj("BattleManager").AddComponent<BattleManager>();
        BattleGUIManager battleGUI = Obj("BattleGUIManager").AddComponent<BattleGUIManager>();
        InventoryManager inventory = Obj("InventoryManager").AddComponent<InventoryManager>();
        InventoryGUIManager inventoryGUI = Obj("InventoryGUIManager").AddComponent<InventoryGUIManager>();
        // Must come after InventoryManager and BattleManager exist, since it wires the player's
        // inventory, belt and shop into them.
        BuildPlayerAndShop(inventory, battle);
        BuildBackground();
        // The starting phase, LeaderSelection, matches the one screen built active, Selection.
        GameManager game = Obj("GameManager").AddComponent<GameManager>();
        game.phase = GameManager.GamePhase.LeaderSelection;
        game.currentLevel = 1;
        game.difficulty = GameManager.Difficulty.Normal;
        game.gameSpeed = 1;

        BuildSelection(canvas, selection);
        BuildBattle(canvas, battleGUI, panels);
        BuildEquipment(canvas, inventoryGUI);
        BuildPanels(canvas, panels);
        // Must follow BuildPanels, which is what creates panels.gameOverPanel; copied any earlier,
        // the field would be null.
        battleGUI.gameOverPanel = panels.gameOverPanel;
        BuildTutorial(canvas, tutorial);
        Scenes.BuildDocuments(documents, canvas, true);
        // The transition image is the last child added to the canvas.
        panels.transitionImgObj = Ghost(Img("Transition", canvas, "Black")).gameObject;
    }

    /// <summary>Friends stand at their offsets from FriendsManager and walk 23.5 units right into the battle.</summary>
    static void BuildFriendsAndEnemies()
    {
        FriendsManager friends = Obj("FriendsManager").AddComponent<FriendsManager>();
        // Four friend places 5 units apart going left: x = -29.5, -34.5, -39.5 and -44.5, all at y
        // = -10.
        for (int i = 0; i < 4; i++)
            friends.friendPositionsOffset.Add(new Vector3(-29.5f - 5 * i, -10));
        friends.friendSelectedImg = Marker("FriendSelected", friends.gameObject);

        EnemiesManager enemies = Obj("EnemiesManager").AddComponent<EnemiesManager>();
        // Four enemy places 5 units apart going right: x = 6, 11, 16 and 21 at y = -10, the same
        // 5-unit spacing the character box width in Cast is sized against.
        for (int i = 0; i < 4; i++)
            enemies.enemyPositionsOffset.Add(new Vector3(6 + 5 * i, -10));
        enemies.enemySelectedImg = Marker("EnemySelected", enemies.gameObject);
        enemies.enemiesLevelFactor = 0.08f;
        enemies.leaderProbability = 0.5f;
        enemies.hardProbability = 0.25f;
        enemies.lowHealthFactor = 1f;
        enemies.highHealthFactor = 1.6f;
    }

    /// <summary>The mark under the selected character, kept under its manager while hidden.</summary>
    static GameObject Marker(string name, GameObject manager)
    {
        // Created inactive under the manager; friends and enemies both use the SelectedMark
        // sprite.
        SpriteRenderer mark = Add<SpriteRenderer>(name, manager, false);
        mark.sprite = Art("SelectedMark");
        return mark.gameObject;
    }

    static void BuildPlayerAndShop(InventoryManager inventory, BattleManager battle)
    {
        GameObject player = Obj("Player");
        player.tag = "Player";
        // The player's Inventory holds 12 items and its Equipment, the consumable belt, holds 5;
        // BattleManager is handed the same Equipment object.
        Inventory items = player.AddComponent<Inventory>();
        items.size = 12;
        Equipment belt = player.AddComponent<Equipment>();
        belt.size = 5;
        player.AddComponent<ConsumablesGenerator>();
        battle.playerEquipment = belt;

        GameObject shopObj = Obj("Shop");
        Shop shop = shopObj.AddComponent<Shop>();
        shop.shopSize = 12;
        // The shop's own Inventory is sized from shopSize, so setting shopSize first keeps both at
        // 12.
        shopObj.AddComponent<Inventory>().size = shop.shopSize;
        shop.minLevel = -1;
        shop.maxLevel = 2;
        // The four item kind chances add up to 25 + 25 + 15 + 35 = 100.
        shop.weaponProb = 25;
        shop.clothesProb = 25;
        shop.extraProb = 15;
        shop.consumableProb = 35;

        inventory.currentShop = shop;
        inventory.currentInventory = items;
        // The run starts with no coins; the other four values are per-level or per-enemy amounts
        // read by InventoryManager.
        inventory.coins = 0;
        inventory.coinsItemPerLevel = 10;
        inventory.coinsWonPerEnemy = 10;
        inventory.coinsToRerollPerLevel = 2;
        inventory.coinsToSaveGamePerLevel = 5;
    }

    static void BuildBackground()
    {
        GameObject bg = Obj("Background");
        BgGenerator generator = bg.AddComponent<BgGenerator>();
        // Three layer renderers, children of Background, created with no sprite.
        generator.frontBg = Add<SpriteRenderer>("FrontBg", bg);
        generator.middleBg = Add<SpriteRenderer>("MiddleBg", bg);
        generator.backBg = Add<SpriteRenderer>("BackBg", bg);
    }

    /// <summary>Leader and escort selection: portraits to choose from, the info panel and the party.</summary>
    static void BuildSelection(GameObject canvas, SelectionGUIManager s)
    {
        // The only screen created active, matching GameManager's LeaderSelection start.
        GameObject panel = s.selectionPanelGUI = Obj("Selection", canvas);
        s.chooseText = Label("ChooseText", panel);
        s.portraitsPanel = Obj("Portraits", panel);
        // A prefab rather than a scene object, stored as characterPortraitPrefab for
        // SelectionGUIManager; the Portraits panel starts empty.
        GameObject prefab = Engine.NewPrefab("CharacterPortrait");
        NewPortrait(prefab, false);
        s.characterPortraitPrefab = prefab;

        GameObject info = Obj("Info", panel);
        s.characterNameText = Label("CharacterName", info);
        s.portraitImg = Img("CharacterImage", info, null, false);
        s.loreText = Label("Lore", info);
        s.attackText = Label("AttackSkill", info);
        s.supportText = Label("SupportSkill", info);
        // Stats starts hidden; it holds the two attack icons, the two attack rows and the
        // attribute labels.
        GameObject stats = s.statsPanel = Obj("Stats", info, false);
        s.physicIcon = Img("PhysicIcon", stats, "PhysicIcon").gameObject;
        s.energyIcon = Img("EnergyIcon", stats, "EnergyIcon").gameObject;
        s.physicText = Obj("PhysicAttackRow", stats);
        s.energyText = Obj("EnergyAttackRow", stats);
        // Picks a parent by attribute index: 0 gives PhysicAttackRow, 1 gives EnergyAttackRow, any
        // other index the Stats panel itself.
        GameObject RowOf(int i) => i == 0 ? s.physicText : i == 1 ? s.energyText : stats;
        // Called twice with the same RowOf, so each name label and its value label are built for
        // the same index under the same parent.
        s.attributesText = AttributeLabels("Name", stats, RowOf);
        s.attributesNumbersTexts = AttributeLabels("Value", stats, RowOf);
        // Btn wires the handler and passes the button's label back through the out parameter, as
        // every labelled button below does.
        s.joinButton = Btn("JoinButton", info, s.ClickOnJoinOrLeave, out s.joinText, "JoinText");

        GameObject team = Obj("Team", panel);
        s.partyText = Label("PartyText", team);
        s.leaderPortrait = TeamPortrait("LeaderPortrait", team, true);
        s.escortsPortraits = new[] { TeamPortrait("EscortPortrait1", team, false), TeamPortrait("EscortPortrait2", team, false), TeamPortrait("EscortPortrait3", team, false) };
        Btn("SelectionBack", panel, s.ClickOnBack, out s.backText, "BackText");
        s.continueButton = Btn("SelectionContinue", panel, s.ClickOnContinue, out s.continueText, "ContinueText");
        // Continue starts not interactable, so Host lists it as disabled.
        s.continueButton.interactable = false;
    }

    static Portrait TeamPortrait(string name, GameObject parent, bool leader)
    {
        // Team slots start with the character image off, which Host prints as empty.
        Portrait p = NewPortrait(Obj(name, parent), false);
        p.isLeaderPortrait = leader;
        p.characterImg.enabled = false;
        return p;
    }

    /// <summary>The battle screen: portraits, info panels, consumable slots, speed and menu buttons, floating numbers.</summary>
    static void BuildBattle(GameObject canvas, BattleGUIManager b, PanelManager panels)
    {
        // Hidden until used; holds four portraits per side, named FriendPortrait1 to 4 and
        // EnemyPortrait1 to 4.
        GameObject panel = b.battlePanelGUI = Obj("Battle", canvas, false);
        for (int i = 1; i <= 4; i++)
            b.friendsPortraits.Add(BattlePortrait("FriendPortrait" + i, panel, b));
        for (int i = 1; i <= 4; i++)
            b.enemiesPortraits.Add(BattlePortrait("EnemyPortrait" + i, panel, b));
        b.friendInfoPanel = InfoPanel("FriendInfo", panel);
        b.enemyInfoPanel = InfoPanel("EnemyInfo", panel);
        b.leyendAttributesTexts = AttributeLabels("Legend", Obj("Legend", panel));

        GameObject slots = Obj("Consumables", panel);
        for (int i = 0; i < 5; i++)
        {
            // Slot i carries index i, 0 to 4, under ConsumableSlot1 to 5; slot is declared inside
            // the loop body, so each lambda captures its own slot rather than the last one.
            Slot slot = NewSlot(Obj("ConsumableSlot" + (i + 1), slots), Slot.SlotType.Other, Item.ItemType.Consumable, i);
            // Pointer down, begin drag and end drag each go to the battle manager with this slot;
            // Host's click and drag commands fire exactly these trigger types.
            On(slot.gameObject, EventTriggerType.PointerDown, () => b.ClickOnSlot(slot));
            On(slot.gameObject, EventTriggerType.BeginDrag, () => b.DragSlot(slot));
            On(slot.gameObject, EventTriggerType.EndDrag, () => b.EndDragSlot(slot.gameObject));
            b.consumablesSlots.Add(slot);
        }
        b.consumableInfoText = Label("ConsumableInfo", panel);
        b.draggedItemImg = Img("DraggedConsumable", panel, null, false);
        Btn("MenuButton", panel, panels.ClickOnMenu, out b.menuBtnText, "MenuText");
        // Btn registers ClickOnSpeed, and ClickOnToggle is added to the same onClick afterwards,
        // so a press runs them in that order.
        b.speedButton = Btn("SpeedButton", panel, b.ClickOnSpeed).gameObject;
        ToggleButton toggle = b.speedButton.AddComponent<ToggleButton>();
        // The chained assignment gives the button's image and the toggle's first sprite the same
        // SpeedX1 sprite, so the button starts matching the toggle's first state.
        b.speedButton.GetComponent<Image>().sprite = toggle.firstSprite = Art("SpeedX1");
        toggle.secondSprite = Art("SpeedX3");
        b.speedButton.GetComponent<Button>().onClick.AddListener(toggle.ClickOnToggle);

        GameObject numbers = Obj("BattleNums", canvas);
        // A fixed pool of MaxBattleNum inactive objects, all named BattleNum, under their own
        // BattleNums object on the canvas; Host lists the active ones as BattleNum#1, #2 and so
        // on.
        for (int i = 0; i < BattleGUIManager.MaxBattleNum; i++)
        {
            BattleNum num = Add<BattleNum>("BattleNum", numbers, false);
            num.gameObject.AddComponent<Text>();
            num.speed = 60;
            num.physicDamageColor = new Color(1f, 0.55f, 0.15f);
            num.energyDamageColor = new Color(0.3f, 0.6f, 1f);
            num.pureDamageColor = new Color(0.7f, 0.2f, 0.9f);
            num.healthRecoverColor = new Color(0.2f, 0.9f, 0.3f);
            b.batlleNumPool.Add(num.gameObject);
        }
    }

    static Portrait BattlePortrait(string name, GameObject parent, BattleGUIManager b)
    {
        // Battle portraits pass true to NewPortrait, unlike the selection ones; hovering calls
        // EnterPortrait with this portrait and leaving calls ExitPortrait.
        Portrait p = NewPortrait(Obj(name, parent), true);
        On(p.gameObject, EventTriggerType.PointerEnter, () => b.EnterPortrait(p));
        On(p.gameObject, EventTriggerType.PointerExit, b.ExitPortrait);
        return p;
    }

    static BattleGUIManager.CharacterInfoPanel InfoPanel(string name, GameObject parent)
    {
        GameObject p = Obj(name, parent);
        // Every child name is prefixed with the panel's name, e.g. FriendInfoName and
        // EnemyInfoName, so the two panels' parts can be told apart by name.
        var info = new BattleGUIManager.CharacterInfoPanel
        {
            characterNameText = Label(name + "Name", p),
            characterHealthText = Label(name + "Health", p),
            characterStatsTexts = AttributeLabels(name, p),
            characterDescriptionText = Label(name + "Description", p),
            energyAttackImg = Img(name + "EnergyIcon", p, "EnergyIcon").gameObject,
            statsImprovedImages = new List<Image>(),
            statsDecreasedImages = new List<Image>(),
        };
        // Each stat text gets one hidden Up and one hidden Down image as children, so both image
        // lists line up by index with characterStatsTexts.
        foreach (Text t in info.characterStatsTexts)
        {
            info.statsImprovedImages.Add(Img("Up", t.gameObject, "ArrowUp", false));
            info.statsDecreasedImages.Add(Img("Down", t.gameObject, "ArrowDown", false));
        }
        return info;
    }

    /// <summary>
    /// The shop phase: shop slots, the six options, the inventory, a friend's five equipment slots
    /// (weapon, clothes, three extras), the five consumable slots, descriptions, stats and buttons.
    /// </summary>
    static void BuildEquipment(GameObject canvas, InventoryGUIManager g)
    {
        // Hidden until the shop phase; holds the shop, the options, the inventory and the friend's
        // stats.
        GameObject gui = g.equipmentPhaseGUI = Obj("Equipment", canvas, false);
        GameObject shop = Obj("ShopPanel", gui);
        g.shopTitle = Label("ShopTitle", shop);
        g.shopSlotsPanel = Obj("ShopSlots", shop);
        g.shopSlotPrefab = SlotPrefab("ShopSlot", Slot.SlotType.Shop);
        g.shopDescriptionPanel = DescriptionPanel("ShopItem", shop);
        g.buyButton = Btn("BuyButton", shop, g.ClickOnBuy, out g.buyText, "BuyText");
        g.leyendAttributesTexts = AttributeLabels("Legend", Obj("Legend", gui));

        g.coinsText = Label("Coins", gui);
        GameObject options = Obj("Options", gui);
        // Option index 0 is all items, 1 consumables and 2 to 5 the four friends; each option's
        // picture is the sprite named like its button.
        string[] names = { "OptionAll", "OptionConsumables", "OptionFriend1", "OptionFriend2", "OptionFriend3", "OptionFriend4" };
        for (int i = 0; i < names.Length; i++)
        {
            // No handler is passed to Btn; clicks go to the option's own ClickOnOption, added
            // below.
            Button button = Btn(names[i], options, null);
            InventoryOption option = button.gameObject.AddComponent<InventoryOption>();
            option.index = i;
            option.characterImg = Img("Character", button.gameObject, names[i]);
            option.imgSelected = Img("Selected", button.gameObject, "Selected", false);
            button.onClick.AddListener(option.ClickOnOption);
            g.optionImages.Add(button.gameObject);
        }

        GameObject inventory = Obj("InventoryPanel", gui);
        g.inventoryTitle = Label("InventoryTitle", inventory);
        g.inventorySlotsPanel = Obj("InventorySlots", inventory);
        g.inventorySlotPrefab = SlotPrefab("InventorySlot", Slot.SlotType.Inventory);
        g.characterEquipmentSlotsPanel = Obj("CharacterEquipment", inventory);
        g.playerEquipmentSlotsPanel = Obj("PlayerEquipment", inventory);
        string[] equipment = { "WeaponSlot", "ClothesSlot", "ExtraSlot1", "ExtraSlot2", "ExtraSlot3" };
        // Friend equipment slot i accepts allowed[i], so this array and the name array must both
        // keep five entries in the same order.
        Item.ItemType[] allowed = { Item.ItemType.Weapon, Item.ItemType.Clothes, Item.ItemType.Extra, Item.ItemType.Extra, Item.ItemType.Extra };
        for (int i = 0; i < 5; i++)
        {
            // Each step adds one slot for the chosen friend and one belt slot; belt slots take
            // only consumables, and their five matches the belt size of 5 in BuildPlayerAndShop.
            g.characterEquipmentSlots.Add(ShopPhaseSlot(Obj(equipment[i], g.characterEquipmentSlotsPanel), Slot.SlotType.Equipment, allowed[i], i).gameObject);
            g.playerEquipmentSlots.Add(ShopPhaseSlot(Obj("BeltSlot" + (i + 1), g.playerEquipmentSlotsPanel), Slot.SlotType.PlayerEquipment, Item.ItemType.Consumable, i).gameObject);
        }
        g.inventoryDescriptionPanel = DescriptionPanel("InventoryItem", inventory);
        g.sellButton = Btn("SellButton", inventory, g.ClickOnSell, out g.sellText, "SellText");
        g.equipButton = Btn("EquipButton", inventory, g.ClickOnEquip, out g.equipText, "EquipText");

        GameObject stats = g.characterStatsPanel = Obj("CharacterStats", inventory);
        g.physicAttackPanel = Obj("PhysicAttackPanel", stats);
        g.energyAttackPanel = Obj("EnergyAttackPanel", stats);
        // The same index-to-parent mapping as in BuildSelection: index 0 goes to the physic panel,
        // 1 to the energy panel, the rest to the stats panel.
        g.attributesTexts = AttributeLabels("Stat", stats, i => i == 0 ? g.physicAttackPanel : i == 1 ? g.energyAttackPanel : stats);
        g.capacityPanel = Obj("Capacity", inventory);
        g.capacityText = Label("CapacityText", g.capacityPanel);

        g.draggedItemImg = Img("DraggedItem", gui, null, false);
        g.draggingOffset = new Vector3(0, 40);
        g.rerollButton = Btn("RerollButton", gui, g.ClickOnReroll, out g.rerollText, "RerollText");
        // The price labels are children of their buttons with no field kept, so Host shows them
        // among the button's labels.
        Label("RerollPrice", g.rerollButton.gameObject);
        g.saveGameButton = Btn("SaveButton", gui, g.ClickOnSaveGame, out g.saveText, "SaveText");
        Label("SavePrice", g.saveGameButton.gameObject);
        g.continueButton = Btn("EquipmentContinue", gui, g.ClickOnContinue, out g.continueText, "ContinueText");
        // Buy, sell and equip start disabled, so Host marks them [disabled] until they are made
        // interactable.
        foreach (Button b in new[] { g.buyButton, g.sellButton, g.equipButton })
            b.interactable = false;

        // Hidden yes or no question, with its text and two answer buttons.
        GameObject question = g.questionPanel = Obj("InventoryQuestion", gui, false);
        g.questionText = Label("QuestionText", question);
        Btn("QuestionYes", question, g.ClickOnQuestionYes, out g.questionYesText, "YesText");
        Btn("QuestionNo", question, g.ClickOnQuestionNo, out g.questionNoText, "NoText");
    }

    static GameObject SlotPrefab(string name, Slot.SlotType type)
    {
        GameObject prefab = Engine.NewPrefab(name);
        // Prefabs are given the item type's default value and index 0.
        ShopPhaseSlot(prefab, type, default, 0);
        return prefab;
    }

    /// <summary>An item's name, value, description and eight stat panels, each holding its text.</summary>
    static InventoryGUIManager.ItemDescriptionPanel DescriptionPanel(string name, GameObject parent)
    {
        GameObject p = Obj(name, parent);
        var panel = new InventoryGUIManager.ItemDescriptionPanel
        {
            itemNameText = Label(name + "Name", p),
            itemValueText = Label(name + "Value", p),
            itemDescriptionText = Label(name + "Description", p),
            itemStatsPanel = new List<GameObject>(),
        };
        // One hidden panel per entry of Kit's Attributes, named after the description panel and
        // the attribute, each with an Amount label inside.
        foreach (string attribute in Attributes)
        {
            GameObject stat = Obj(name + attribute, p, false);
            Label(name + attribute + "Amount", stat);
            panel.itemStatsPanel.Add(stat);
        }
        return panel;
    }

    /// <summary>Pause, merchant, game over, ready ("Day N"), full version panels and their buttons.</summary>
    static void BuildPanels(GameObject canvas, PanelManager p)
    {
        p.soundOn = Art("SoundOn");
        p.soundOff = Art("SoundOff");

        GameObject pause = p.pausePanel = Obj("Pause", canvas, false);
        p.pauseTitleImg = Img("PauseTitle", pause);
        // Two title sprites, English at index 0 and Spanish at index 1.
        p.pauseImgList = new List<Sprite> { Art("PauseTitleEnglish"), Art("PauseTitleSpanish") };
        Btn("ResumeButton", pause, p.ClickOnResume, out p.resumeText, "ResumeText");
        Btn("RestartButton", pause, p.ClickOnLoad, out p.restartButton, "RestartText");
        Btn("PauseMenuButton", pause, p.ClickOnGoToMenu, out p.backMenuText, "BackMenuText");
        p.soundImg = Btn("PauseSoundButton", pause, p.ClickOnSound).GetComponent<Image>();
        Btn("FacebookButton", pause, p.Facebook);
        Btn("TwitterButton", pause, p.Twitter);
        Btn("RateButton", pause, p.RateGame);

        GameObject merchant = p.merchantPanel = Obj("Merchant", canvas, false);
        p.levelText = Label("LevelText", merchant);
        p.merchantPhraseText = Label("MerchantPhrase", merchant);
        p.coinsWonText = Label("CoinsWon", merchant);
        Btn("MerchantContinue", merchant, p.ClickOnMerchantButton, out p.merchantBtnText, "ContinueText");

        GameObject over = p.gameOverPanel = Obj("GameOver", canvas, false);
        // Four skull animators, all disabled at start.
        for (int i = 1; i <= 4; i++)
        {
            Animator skull = Add<Animator>("Skull" + i, over);
            skull.enabled = false;
            p.skullAnimators.Add(skull);
        }
        p.skullAudioS = Add<AudioSource>("SkullLaugh", over);
        // A looping laugh clip on the game over panel, with a SoundChecker on the same object.
        p.skullAudioS.clip = new AudioClip("SkullLaugh", 2);
        p.skullAudioS.loop = true;
        p.skullAudioS.gameObject.AddComponent<SoundChecker>();
        p.loadGameBtn = Btn("LoadGameButton", over, p.ClickOnLoad, out p.loadGameText, "LoadGameText");
        Btn("GameOverMenuButton", over, p.ClickOnGoToMenu, out p.backMenuGOText, "BackMenuText");
        p.soundGOImg = Btn("GameOverSoundButton", over, p.ClickOnSound).GetComponent<Image>();

        GameObject ready = p.startCombatPanel = Obj("Ready", canvas, false);
        ready.AddComponent<Animator>();
        Btn("FightButton", ready, p.ClickOnFight, out p.fightBtnText, "FightText");
        p.shakeTime = 3;

        // Hidden panel with two texts, a back-to-menu button and a get-full-version button.
        GameObject full = p.fullVersionPanel = Obj("FullVersion", canvas, false);
        p.fullversionText1 = Label("FullVersionText1", full);
        p.fullversionText2 = Label("FullVersionText2", full);
        Btn("FullVersionBack", full, p.ClickOnGoToMenu, out p.backFullVersionText, "BackText");
        Btn("GetFullVersion", full, p.ClickOnGetFullVersion, out p.getFullVersionText, "GetFullVersionText");
    }

    /// <summary>
    /// The tutorial box: its text and the button that moves on from any step. The game pauses on the
    /// battle's steps (7 to 21), which only the tutorial leaves.
    /// </summary>
    static void BuildTutorial(GameObject canvas, TutorialManager t)
    {
        GameObject box = t.tutorialBox = Obj("TutorialBox", canvas, false);
        t.tutorialText = Label("TutorialText", box);
        Btn("TutorialNext", box, t.ClickOnTutorialBox);
        // Steps 7 to 21 inclusive, fifteen in all, go into pauseSteps.
        for (int step = 7; step <= 21; step++)
            t.pauseSteps.Add(step);
    }
}
