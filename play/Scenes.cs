/*
 * Builds every scene in code. Register binds Main_Menu, Level_Selection and fifteen level names to
 * builder methods that create the scene's objects. Builders use small helpers to make objects, set
 * the game scripts' fields and register each clickable control in Host.wired under a
 * 'Script.Method' name, which Host.Click turns back into a call. Level builds the one layout every
 * level shares: managers, HUD and menus, wave settings, prefabs for towers, elements and enemies,
 * sliding panels and a snake-shaped node map. The tutorial panels are added only when Level is
 * asked for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The scenes, built in code as their scene files would hold them: objects, the game's scripts,
/// inspector values, tags and layers. UI sits at screen positions (1600 x 1000); sliding panels
/// start below the screen. Art and sound are named blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Map names prefix the level scene names, as in 'LostCity_Level3'.
    /// </summary>
    public static readonly string[] Maps = { "Kingdom", "LostCity", "UnderGround" };
    /// <summary>
    /// Build nodes sit NodeSpacing apart on a Rows x Columns grid, 3 x 5 = 15 nodes.
    /// </summary>
    const float NodeSpacing = 2f;
    const int Rows = 3, Columns = 5;

    public static void Register()
    {
        Engine.RegisterScene("Main_Menu", MainMenu);
        Engine.RegisterScene("Level_Selection", LevelSelect);
        // 3 maps x 5 levels = 15 level scenes, of which only Kingdom_Level1 has the tutorial.
        foreach (string map in Maps)
            for (int i = 1; i <= 5; i++)
            {
                // Declared inside the loop body, so each lambda captures its own flag rather than
                // one variable shared by all iterations.
                bool tutorial = map == "Kingdom" && i == 1;
                Engine.RegisterScene(map + "_Level" + i, () => Level(tutorial));
            }
    }

    // ---- helpers ----
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        if (parent != null)
            g.transform.SetParent(parent.transform);
        // The position is set after parenting and is local, so x, y and z are offsets from the
        // parent; with no parent they are world coordinates.
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static T Add<T>(GameObject g) where T : Component, new() => g.AddComponent<T>();

    static GameObject Label(GameObject parent, string name, string text)
    {
        GameObject g = Obj(name, parent);
        Add<Text>(g).text = text;
        return g;
    }

    static GameObject Control(GameObject parent, string name, MonoBehaviour target)
    {
        GameObject g = Obj(name, parent);
        // Registering in Host.wired is what makes an object clickable. The name must read
        // 'Script.Method' so Click can find the handler on target.
        Host.wired[g] = target;
        return g;
    }

    static GameObject Slider(GameObject parent, string name, MonoBehaviour target)
    {
        GameObject g = Control(parent, name, target);
        // Click sets this Slider's value before it calls a one-parameter handler.
        Add<Slider>(g);
        return g;
    }

    static Texture Tex(string name) => new Texture(name);
    static Sprite Spr(string name) => new Sprite(name);
    static AudioClip Clip(string name, float length = 1f) => new AudioClip(name, length);

    static GameObject Music(string name, string clip)
    {
        GameObject g = Obj(name);
        AudioSource source = Add<AudioSource>(g);
        // A 120-second clip set to loop.
        source.clip = Clip(clip, 120f);
        source.loop = true;
        return g;
    }

    static GameObject InstructionPages(GameObject parent, GameObject list)
    {
        GameObject pages = Obj("Instruction", parent);
        // The world position is set after Obj, so the pages sit at screen centre whatever their
        // parent.
        pages.transform.position = new Vector3(800, 500, 0);
        Instruction instruction = Add<Instruction>(pages);
        instruction.instruction = list;
        GameObject detail = Obj("Tower_Show_Detail", pages);
        detail.tag = "Tower_Show_Detail";
        Add<RawImage>(detail);
        // Only these three buttons on the pages are wired.
        foreach (string m in new[] { "ShiftLeftInstruction", "ShiftRightInstruction", "ReturnInstruction" })
            Control(pages, "Instruction." + m, instruction);
        instruction.arrowTower = Tex("ArrowTowerPage");
        instruction.cannonTower = Tex("CannonTowerPage");
        instruction.laserTower = Tex("LaserTowerPage");
        instruction.machineGunTower = Tex("MachineGunTowerPage");
        instruction.infernoTower = Tex("InfernoTowerPage");
        instruction.auraTower = Tex("AuraTowerPage");
        instruction.abandonedTower = Tex("AbandonedTowerPage");
        instruction.basicElement = Tex("BasicElementPage");
        instruction.advanceElement = Tex("AdvanceElementPage");
        return pages;
    }

    static GameObject VolumeSliders(GameObject panel, SoundManager soundManager)
    {
        // Each slider is named after the SoundManager method it calls with its value. The panel is
        // returned so a caller can build and assign it in one expression.
        soundManager.music = Slider(panel, "SoundManager.SetMusicVolume", soundManager);
        soundManager.sound = Slider(panel, "SoundManager.SetSoundVolume", soundManager);
        return panel;
    }

    // ---- Main_Menu ----
    static void MainMenu()
    {
        // Created first because VolumeSliders below needs the SoundManager to hand it the two
        // sliders.
        SoundManager soundManager = Add<SoundManager>(Obj("SoundManager"));
        GameObject root = Obj("Menu", null, 800, 500);
        Menu menu = Add<Menu>(root);
        // PromptOutInstruction, PromptOutSettingMenu, PromptOutCredit and PromptOutExitMenu are
        // wired again inside their submenus. Click presses whichever copy is active and on screen
        // first.
        foreach (string m in new[] { "StartNextScene", "PromptOutInstruction", "PromptOutSettingMenu", "PromptOutCredit", "PromptOutExitMenu" })
            Control(root, "Menu." + m, menu);

        menu.instruction = Obj("InstructionList", root);
        foreach (string m in new[] { "PromptOutTowerInstruction", "PromptOutElementInstruction", "PromptOutInstruction" })
            Control(menu.instruction, "Menu." + m, menu);
        menu.towerInstruction = InstructionPages(root, menu.instruction);

        menu.settingMenu = VolumeSliders(Obj("SettingMenu", root), soundManager);
        Control(menu.settingMenu, "Menu.PromptOutSettingMenu", menu);

        menu.creditMenu = Obj("CreditMenu", root);
        Label(menu.creditMenu, "Credits", "Credits");
        Control(menu.creditMenu, "Menu.PromptOutCredit", menu);

        menu.exitMenu = Obj("ExitMenu", root);
        Label(menu.exitMenu, "Question", "Leave the game?");
        Control(menu.exitMenu, "Menu.ExitGame", menu);
        Control(menu.exitMenu, "Menu.PromptOutExitMenu", menu);

        menu.backGroundMusic = Music("BackgroundMusic", "MenuMusic");

        // GooglePlay is a separate root at screen centre, outside the Menu tree.
        GameObject google = Obj("GooglePlay", null, 800, 500);
        GooglePlay googlePlay = Add<GooglePlay>(google);
        Control(google, "GooglePlay.SignInGooglePlay", googlePlay);
        // signIn is the hide-notice control itself and SignInText is its child, so deactivating
        // signIn also hides the text.
        googlePlay.signIn = Control(google, "GooglePlay.PromptHideSignInNotice", googlePlay);
        googlePlay.signInText = Label(googlePlay.signIn, "SignInText", "");
    }

    // ---- Level_Selection ----
    static void LevelSelect()
    {
        // This scene gets its own DataManager object.
        Add<DataManager>(Obj("DataManager"));
        GameObject root = Obj("LevelSelection", null, 800, 500);
        LevelSelection selection = Add<LevelSelection>(root);
        selection.mapSelection = Obj("MapImage", root);
        Add<Image>(selection.mapSelection);
        selection.mapTitle = Label(root, "MapTitle", "");
        selection.mapDescription = Label(root, "MapDescription", "");
        foreach (string m in new[] { "MapShiftLeft", "MapShiftRight", "PromptOutLevelSelection", "GoBackMainMenu", "PromptOutExitMenu" })
            Control(root, "LevelSelection." + m, selection);

        selection.levelSelectionUI = Obj("LevelList", root);
        selection.levelSelection = Obj("Levels", selection.levelSelectionUI);
        // The level buttons sit two deep, under Levels inside LevelList, so Click reaches them
        // only while both parents are active.
        foreach (string n in new[] { "One", "Two", "Three", "Four", "Five" })
            Control(selection.levelSelection, "LevelSelection.chooseLevel" + n, selection);
        Control(selection.levelSelectionUI, "LevelSelection.PromptOutLevelSelection", selection);

        selection.loadingScreen = Obj("LoadingScreen", root);
        Label(selection.loadingScreen, "LoadingText", "Loading ...");
        // The loading slider is not wired, so Click cannot reach it, though Show still prints its
        // value.
        Add<Slider>(Obj("LoadingSlider", selection.loadingScreen));
        selection.hintMenu = Label(selection.loadingScreen, "Hint", "Hint: Tower can upgrade to Max 5 levels");

        selection.exitMenu = Obj("ExitMenu", root);
        Label(selection.exitMenu, "Question", "Back to the main menu?");
        // GoBackMainMenu and PromptOutExitMenu are also wired on the root; Click uses the first
        // active copy on screen.
        Control(selection.exitMenu, "LevelSelection.GoBackMainMenu", selection);
        Control(selection.exitMenu, "LevelSelection.PromptOutExitMenu", selection);

        selection.backGroundMusic = Music("BackgroundMusic", "LevelSelectionMusic");
        selection.kingdom = Spr("KingdomMap");
        selection.lostCity = Spr("LostCityMap");
        selection.underground = Spr("UndergroundMap");
    }

    // ---- a level ----
    static GameObject Notice(string name, string tag, float x, float y)
    {
        // Each notice is a root object at a fixed screen position, with a tag, a Text and a
        // Notification script.
        GameObject g = Obj(name, null, x, y);
        g.tag = tag;
        Add<Text>(g);
        Add<Notification>(g);
        return g;
    }

    /// <summary>How far ControlPanel slides a panel up onto the screen, and the screen it is laid out for.</summary>
    static readonly Vector3 PanelOffset = new Vector3(0, 300, 0);
    /// <summary>
    /// With PanelOffset, a panel starting at y -100 rises to y 200, inside the 1000-high screen.
    /// Until it moves, Click's screen check rejects the controls on it, which share its position.
    /// </summary>
    static readonly Vector2 PanelResolution = new Vector2(1600, 1000);

    /// <summary>A panel that starts below the screen.</summary>
    static GameObject Panel(string name) => Obj(name, null, 800, -100);

    /// <summary>
    /// Every level scene gets this same layout, map and set of values; only the tutorial flag
    /// differs.
    /// </summary>
    static void Level(bool withTutorial)
    {
        // Managers
        GameObject cameraObject = Obj("CameraController", null, 4, 14, -7);
        // Pitched down 60 degrees from high above and behind the grid.
        cameraObject.transform.rotation = Quaternion.Euler(60, 0, 0);
        Add<Camera>(cameraObject);
        // Level music plays from the camera object, not from a separate BackgroundMusic object as
        // in the menus.
        AudioSource levelMusic = Add<AudioSource>(cameraObject);
        levelMusic.clip = Clip("LevelMusic", 120f);
        levelMusic.loop = true;
        Add<CameraController>(cameraObject);

        // One clip per game event, each assigned to its own SoundManager field.
        SoundManager sound = Add<SoundManager>(Obj("SoundManager"));
        sound.baseUnderAttack = Clip("BaseUnderAttack");
        sound.purchaseCompleted = Clip("PurchaseCompleted");
        sound.unableToBuild = Clip("UnableToBuild");
        sound.upgradeCompleted = Clip("UpgradeCompleted");
        sound.maxLevelUpgrade = Clip("MaxLevelUpgrade");
        sound.enhanceCompleted = Clip("EnhanceCompleted");
        sound.socketUpdated = Clip("SocketUpdated");
        sound.socketLocked = Clip("SocketLocked");
        sound.elementCantRepeated = Clip("ElementCantRepeated");
        sound.mutateCompleted = Clip("MutateCompleted");
        sound.noEnoughTower = Clip("NoEnoughTower");
        sound.destroyCompleted = Clip("DestroyCompleted");
        sound.noGoldPerformFunction = Clip("NoGold");
        Add<DataManager>(Obj("DataManager"));

        // The notices are built before the panels that receive them. LiveNotification is created
        // but not assigned to any field here.
        GameObject currencyNote = Notice("CurrencyNotification", "Currency_Notification", 300, 880);
        GameObject actionNote = Notice("ActionNotification", "Action_Complete_Notification", 800, 700);
        Notice("LiveNotification", "Live_Notification", 300, 840);

        // HUD, pause, setting and instruction menus
        GameObject hud = Obj("PlayerStatue", null, 800, 950);
        PlayerStatue player = Add<PlayerStatue>(hud);
        // These are local offsets from the HUD at (800, 950), which puts the lives text at x 200
        // and the currency text at x 400.
        player.livesText = Add<Text>(Obj("LivesText", hud, -600, 0));
        player.currencyText = Add<Text>(Obj("CurrencyText", hud, -400, 0));
        player.startLives = 20;
        player.startCurrency = 300;
        player.endWaveCurrency = 100;
        // PauseResumeScreen is wired again in PauseMenu, and PromptOutInstruction again in
        // InstructionList.
        Control(hud, "PlayerStatue.PauseResumeScreen", player);
        Control(hud, "PlayerStatue.PromptOutInstruction", player);

        GameObject pause = Obj("PauseMenu", null, 800, 500);
        pause.tag = "Pause_Menu";
        foreach (string m in new[] { "PauseResumeScreen", "ForwardToSettingMenu", "QuitScene" })
            Control(pause, "PlayerStatue." + m, player);
        GameObject setting = VolumeSliders(Obj("SettingMenu", null, 800, 500), sound);
        Control(setting, "SoundManager.ReturnMenu", sound);
        // The SoundManager and PlayerStatue hold the same setting panel object.
        sound.settingMenu = player.settingMenu = setting;
        sound.pauseMenu = pause;
        GameObject list = Obj("InstructionList", null, 800, 500);
        list.tag = "Instruction_Menu";
        foreach (string m in new[] { "PromptOutTowerInstruction", "PromptOutElementInstruction", "PromptOutInstruction" })
            Control(list, "PlayerStatue." + m, player);
        // Unlike in the main menu, these pages have no parent and carry a tag, as PauseMenu and
        // InstructionList do.
        InstructionPages(null, list).tag = "Tower_Instruction";

        // Waves
        GameObject spawner = Obj("SpawnManager", null, 800, 900);
        Add<AudioSource>(spawner);
        SpawnManager spawn = Add<SpawnManager>(spawner);
        spawn.waveNumber = Add<Text>(Obj("WaveNumber", spawner, 0, 40));
        spawn.countDownTimerImg = Add<RawImage>(Obj("CountDownImage", spawner));
        spawn.countDownTimerImg.texture = Tex("CountDownBackground");
        spawn.countDownTimer = Add<Text>(Obj("CountDownTimer", spawner));
        spawn.waveStartSound = Clip("WaveStart", 2f);
        spawn.levelToSpawnNewEnemies = SpawnManager.Level.None;
        spawn.countDownStartWave = 20;
        spawn.spawnWaveNumber = 4;
        spawn.spawnNumberIncreaseEveryWave = 2;
        // The tutorial's script runs through four wave starts.
        spawn.totalWaves = withTutorial ? 5 : 3;
        // The text matches totalWaves: 'Wave  1 / 5' with the tutorial, 'Wave  1 / 3' otherwise.
        spawn.waveNumber.text = "Wave  1 / " + spawn.totalWaves;
        spawn.timesBetweenWaves = 10;
        spawn.soldierSpawnNumber = 2;
        spawn.fighterSpawnNumber = 1;
        spawn.airForceMinionSpawnNumber = 1;
        spawn.chanceToSpawnMegaMinion = 0.5f;
        spawn.waveToSpawnMegaMinion = 3;
        GameObject waves = Obj("WaveManager", null, 1450, 100);
        // The start-wave button at (1450, 100) is the only WaveManager control.
        Control(waves, "WaveManager.StartWave", Add<WaveManager>(waves));

        // Result
        GameObject board = Obj("ScoreBoard", null, 800, 500);
        ScoreBoard score = Add<ScoreBoard>(board);
        Add<AudioSource>(board);
        GameObject result = Obj("ResultPanel", board);
        Add<Text>(Obj("ResultTitle", result));
        GameObject stars = Obj("Stars", result);
        stars.tag = "Score_Star_Group";
        // Three stars under the tagged group start with the StarEmpty texture; score.star holds
        // the separate Star texture.
        for (int i = 0; i < 3; i++)
            Add<RawImage>(Obj("Star", stars)).texture = Tex("StarEmpty");
        Add<Text>(Obj("ResultDetails", result));
        Control(result, "ScoreBoard.ReturnMenu", score);
        score.star = Tex("Star");
        score.winSound = Clip("WinSound", 3f);
        score.loseSound = Clip("LoseSound", 3f);
        score.remainingHP = 20;
        score.remainingGold = 200;
        score.timeSpent = 300;

        // Only Kingdom_Level1 passes true.
        if (withTutorial)
            TutorialPanels();

        // Prefabs
        GameObject levelUp = Engine.MakePrefab(Obj("LevelUpEffect"));
        GameObject impact = Engine.MakePrefab(Obj("ImpactEffect"));
        GameObject laserImpact = Engine.MakePrefab(Obj("LaserImpactEffect"));
        // The bullet is fully set up before MakePrefab, and this one bullet object is then handed
        // to every shooting tower.
        GameObject bullet = Obj("Bullet");
        Add<AudioSource>(bullet).clip = Clip("Shot", 0.2f);
        Add<Bullet>(bullet).impactEffect = impact;
        Engine.MakePrefab(bullet);
        // One array of five level textures, shared by all tower prefabs.
        Texture[] levels = Enumerable.Range(1, 5).Select(i => Tex("Level" + i)).ToArray();
        // Every tower gets the same body on layer 11: a hidden level badge, a tagged
        // building-effect marker, a head with a fire point, and a hidden buff effect. The defaults
        // are set before setup runs, so each setup overrides what it needs.
        GameObject TowerPrefab(string name, Action<Tower> setup)
        {
            GameObject g = Obj(name);
            g.layer = 11;
            Tower tower = Add<Tower>(g);
            Add<AudioSource>(g);
            Add<Collider>(g);
            GameObject levelUi = Obj("Tower_Level_UI", g, 0, 2, 0);
            Add<RawImage>(Obj("LevelImage", levelUi));
            levelUi.SetActive(false);
            Obj("Building_Effect", g).tag = "Building_Effect";
            GameObject head = Obj("Head", g, 0, 1, 0);
            tower.partToRotate = head.transform;
            tower.firePoint = Obj("FirePoint", head, 0, 0.5f, 0.5f).transform;
            tower.buffEffect = Obj("BuffEffect", g);
            tower.buffEffect.SetActive(false);
            tower.levelUpEffect = levelUp;
            tower.level1 = levels[0];
            tower.level2 = levels[1];
            tower.level3 = levels[2];
            tower.level4 = levels[3];
            tower.level5 = levels[4];
            tower.elementOffset = new Vector3(0, 1, 1);
            // Bits 12 and 13 match the layers EnemyPrefab gives Soldier and Fighter (12) and
            // AirForce (13).
            tower.visibleEnemyMask = (1 << 12) | (1 << 13);
            tower.fireRange = 4;
            tower.fireSpeed = 12;
            setup(tower);
            return Engine.MakePrefab(g);
        }
        // Shooters replace the default range of 4 with their own, so the cannon ends at 3.5.
        void Shooter(Tower t, Tower.TargetNumber target, float damage, float rate, float range)
        {
            t.partNeedToRotate = true;
            t.isUsingBullet = true;
            t.towerBullet = bullet;
            t.target = target;
            t.damage = damage;
            t.fireRate = rate;
            t.fireRange = range;
        }
        // Beam towers use isUsingInferno, the laser impact effect and a fixed fire rate of 0.2,
        // with no bullet.
        void Laser(Tower t, float damage, float range)
        {
            t.partNeedToRotate = true;
            t.isUsingInferno = true;
            t.laserImpactEffect = laserImpact;
            t.damage = damage;
            t.fireRate = 0.2f;
            t.fireRange = range;
        }

        TowerManager towers = Add<TowerManager>(Obj("TowerManager"));
        // Arrow is single target with damage 2, rate 0.5 and range 4. Machine gun differs only in
        // rate 0.25 and range 4.5, and cannon hits multiple targets at rate 1.2 and range 3.5.
        towers.towerArrow = TowerPrefab("TowerArrow", t => Shooter(t, Tower.TargetNumber.SingleTarget, 2, 0.5f, 4));
        towers.towerCannon = TowerPrefab("TowerCannon", t => Shooter(t, Tower.TargetNumber.MultiTarget, 2, 1.2f, 3.5f));
        towers.towerLaser = TowerPrefab("TowerLaser", t => Laser(t, 0.3f, 4));
        towers.towerMachineGun = TowerPrefab("TowerMachineGun", t => Shooter(t, Tower.TargetNumber.SingleTarget, 2, 0.25f, 4.5f));
        towers.towerInferno = TowerPrefab("TowerInferno", t => Laser(t, 0.5f, 4.5f));
        towers.towerAura = TowerPrefab("TowerAura", t =>
        {
            t.isAura = true;
            // Its mask selects layer 11, where the tower prefabs themselves are, instead of the
            // enemy layers.
            t.visibleEnemyMask = 1 << 11;
        });
        // The abandoned tower keeps every TowerPrefab default.
        towers.towerAbandoned = TowerPrefab("TowerAbandoned", t => { });
        Vector3 onNode = new Vector3(0, 0.5f, 0);
        // All seven towers share the same 0.5 lift above their node.
        towers.towerArrowOffset = towers.towerCannonOffset = towers.towerLaserOffset = onNode;
        towers.towerMachineGunOffset = towers.towerInfernoOffset = towers.towerAuraOffset = towers.towerAbandonedOffset = onNode;
        // Prices are set only for arrow, cannon and laser, the three towers with shop price
        // labels.
        towers.towerArrowPrice = 50;
        towers.towerCannonPrice = 80;
        towers.towerLaserPrice = 100;

        ElementManager elements = Add<ElementManager>(Obj("ElementManager"));
        GameObject ElementPrefab(string name)
        {
            GameObject g = Obj(name);
            g.tag = "Element_Object";
            Add<Element>(g);
            return Engine.MakePrefab(g);
        }
        elements.elementFire = ElementPrefab("ElementFire");
        elements.elementWater = ElementPrefab("ElementWater");
        elements.elementLightning = ElementPrefab("ElementLightning");
        elements.elementEarth = ElementPrefab("ElementEarth");
        // Every element costs 20.
        elements.elementFirePrice = 20;
        elements.elementWaterPrice = 20;
        elements.elementLightningPrice = 20;
        elements.elementEarthPrice = 20;
        elements.effectFire = Engine.MakePrefab(Obj("EffectFire"));
        elements.effectToxic = Engine.MakePrefab(Obj("EffectToxic"));
        elements.effectRemainingTime = 3f;

        EnemyManager enemies = Add<EnemyManager>(Obj("EnemyManager"));
        // Only layer 12 enemies get a NavMeshAgent. Every enemy is tagged '_Minion' and has a
        // canvas holding an HP bar and a hidden, tagged Stun marker.
        GameObject EnemyPrefab(string name, int layer, float hp, float speed, float armor, float gold)
        {
            GameObject g = Obj(name);
            g.layer = layer;
            g.tag = "_Minion";
            Enemy enemy = Add<Enemy>(g);
            Add<AudioSource>(g);
            Add<Collider>(g).radius = 0.3f;
            if (layer == 12)
                Add<NavMeshAgent>(g);
            GameObject canvas = Obj("Canvas", g, 0, 1, 0);
            enemy.hpBarUI = Add<RawImage>(Obj("HP_Bar", canvas));
            // The HP bar is 1 wide and 0.15 high, on a canvas 1 unit above the enemy.
            enemy.hpBarUI.rectTransform.sizeDelta = new Vector2(1, 0.15f);
            GameObject stun = Obj("Stun", canvas);
            stun.tag = "Stun_Statue";
            stun.SetActive(false);
            enemy.startHP = hp;
            enemy.startMS = speed;
            enemy.armor = armor;
            enemy.dropGold = gold;
            // 1 << 11 matches the layer TowerPrefab puts towers on.
            enemy.towerLayer = 1 << 11;
            return Engine.MakePrefab(g);
        }
        // The arguments are layer, hp, speed, armor and gold: Soldier has 3 hp at speed 3, Fighter
        // 5 hp at 2.5 with armor 1, AirForce 3 hp at 2 with no armor.
        enemies.soldier = EnemyPrefab("Soldier", 12, 3, 3, 0.5f, 5);
        enemies.fighter = EnemyPrefab("Fighter", 12, 5, 2.5f, 1, 8);
        enemies.airForce = EnemyPrefab("AirForce", 13, 3, 2, 0, 6);
        enemies.soldierPositionOffset = enemies.fighterPositionOffset = new Vector3(0, 0.5f, 0);
        // AirForce sits 3 units up, against 0.5 for the two layer 12 enemies.
        enemies.airForcePositionOffset = new Vector3(0, 3, 0);

        // Tower action panel: upgrade, enhance, mutate (index 2), destroy (last)
        GameObject actions = Panel("ActionManager");
        ActionManager action = Add<ActionManager>(actions);
        action.offset = PanelOffset;
        action.resolutionOffset = PanelResolution;
        action.actionNotification = actionNote;
        action.currencyNotification = currencyNote;
        // Label returns the price text object, which sits under the UpgradeTower button; the other
        // three action buttons have no label.
        action.upgradePrice = Label(Control(actions, "ActionManager.UpgradeTower", action), "UpgradePrice", "");
        foreach (string m in new[] { "EnhanceTower", "MutateTower", "DestroyTower" })
            Control(actions, "ActionManager." + m, action);

        // Shop: towers on layer 21, elements on layer 22
        GameObject shopPanel = Panel("ShopManager");
        Add<AudioSource>(shopPanel);
        ShopManager shop = Add<ShopManager>(shopPanel);
        shop.offset = PanelOffset;
        shop.resolutionOffset = PanelResolution;
        shop.notification = actionNote;
        // Tower buttons go on layer 21 with an Image and a Button holding normal and highlighted
        // sprites named from the enum value, such as 'TowerArrowButton'. The returned Price text
        // is assigned to the matching TowerManager field.
        Text TowerButton(string method, TowerManager.Tower kind)
        {
            GameObject g = Control(shopPanel, "ShopManager." + method, shop);
            g.layer = 21;
            Add<Image>(g);
            Button highlight = Add<Button>(g);
            highlight.tower = kind;
            highlight.defaultImage = Spr(kind + "Button");
            highlight.highlightedImage = Spr(kind + "ButtonHighlighted");
            return Add<Text>(Obj("Price", g));
        }
        towers.towerArrowPriceText = TowerButton("PurchaseArrowTower", TowerManager.Tower.TowerArrow);
        towers.towerCannonPriceText = TowerButton("PurchaseCannonTower", TowerManager.Tower.TowerCannon);
        towers.towerLaserPriceText = TowerButton("PurchaseLaserTower", TowerManager.Tower.TowerLaser);
        // These buttons share layer 21 but have no price text or highlight sprites.
        foreach (string m in new[] { "CreateAbandonedTower", "CreateMachineGunTower", "CreateInfernoTower", "CreateAuraTower", "ConfirmAction", "CancelAction" })
            Control(shopPanel, "ShopManager." + m, shop).layer = 21;
        // Element buttons go on layer 22 with just a Price text; PurchaseNoneElement joins the
        // layer without one.
        Text ElementButton(string method)
        {
            GameObject g = Control(shopPanel, "ShopManager." + method, shop);
            g.layer = 22;
            return Add<Text>(Obj("Price", g));
        }
        elements.elementFirePriceText = ElementButton("PurchaseFireElement");
        elements.elementWaterPriceText = ElementButton("PurchaseWaterElement");
        elements.elementLightningPriceText = ElementButton("PurchaseLightningElement");
        elements.elementEarthPriceText = ElementButton("PurchaseEarthElement");
        Control(shopPanel, "ShopManager.PurchaseNoneElement", shop).layer = 22;

        // Sockets: cancel, socket one, socket two, OK last
        GameObject enhancePanel = Panel("EnhanceManager");
        Add<AudioSource>(enhancePanel);
        EnhanceManager enhance = Add<EnhanceManager>(enhancePanel);
        enhance.offset = PanelOffset;
        enhance.resolutionOffset = PanelResolution;
        enhance.actionNotification = actionNote;
        enhance.currencyNotification = currencyNote;
        // One sprite per socket state: locked, empty and the four elements.
        enhance.elementLock = Spr("SocketLocked");
        enhance.elementEmpty = Spr("SocketEmpty");
        enhance.elementFire = Spr("SocketFire");
        enhance.elementWater = Spr("SocketWater");
        enhance.elementLightning = Spr("SocketLightning");
        enhance.elementEarth = Spr("SocketEarth");
        Control(enhancePanel, "EnhanceManager.EnhanceCancel", enhance);
        // Only the two socket buttons get an Image.
        Add<Image>(Control(enhancePanel, "EnhanceManager.SocketOneNewElement", enhance));
        Add<Image>(Control(enhancePanel, "EnhanceManager.SocketTwoNewElement", enhance));
        Control(enhancePanel, "EnhanceManager.EnhanceConfirm", enhance);

        GameObject mutatePanel = Panel("MutateManager");
        Add<AudioSource>(mutatePanel);
        MutateManager mutate = Add<MutateManager>(mutatePanel);
        mutate.offset = PanelOffset;
        mutate.resolutionOffset = PanelResolution;
        mutate.actionNotification = actionNote;
        mutate.currencyNotification = currencyNote;
        // Each slot is tagged with its own name and starts fully transparent, at alpha 0.
        foreach (string slot in new[] { "First_Mutate_Tower", "Second_Mutate_Tower", "Result_Mutate_Tower" })
        {
            GameObject image = Obj(slot, mutatePanel);
            image.tag = slot;
            Add<RawImage>(image).color = new Color(1, 1, 1, 0);
        }
        // Find searches only the panel's direct children, where Result_Mutate_Tower was just
        // created; the chance label starts at '0%'.
        mutate.mutateChance = Label(mutatePanel.transform.Find("Result_Mutate_Tower").gameObject, "MutateChance", "0%");
        mutate.mutateCostText = Add<Text>(Obj("MutateCost", mutatePanel));
        Control(mutatePanel, "MutateManager.MutateConfirm", mutate);
        Control(mutatePanel, "MutateManager.MutateCancel", mutate);
        mutate.towerArrow = Tex("TowerArrowIcon");
        mutate.towerCannon = Tex("TowerCannonIcon");
        mutate.towerLaser = Tex("TowerLaserIcon");
        mutate.towerMachineGun = Tex("TowerMachineGunIcon");
        mutate.towerInferno = Tex("TowerInfernoIcon");
        mutate.towerAura = Tex("TowerAuraIcon");
        mutate.mutateCost = 30;
        mutate.probability = 0.2f;

        GameObject confirmPanel = Panel("Confirmation");
        Confirmation confirmation = Add<Confirmation>(confirmPanel);
        confirmation.offset = PanelOffset;
        confirmation.resolutionOffset = PanelResolution;
        confirmation.message = Add<Text>(Obj("Message", confirmPanel));
        // The shop also has ConfirmAction and CancelAction, wired under ShopManager names, so the
        // prefixes keep the two pairs apart.
        Control(confirmPanel, "Confirmation.ConfirmAction", confirmation);
        Control(confirmPanel, "Confirmation.CancelAction", confirmation);

        // The map: Start_Point, Node_1..Node_N in a snake through the columns, Destination_Point
        GameObject map = Obj("Map_Path");
        map.tag = "Map_Path";
        Add<WayPoint>(map);
        var walkable = new List<Vector3>();
        // Each node is a child of Map_Path, tagged, given a hover colour, a grey material and a
        // collider, and its world position is added to walkable. Map_Path is at the origin, so
        // local and world positions agree.
        void NodeAt(string name, string tag, int column, int row)
        {
            GameObject g = Obj(name, map, column * NodeSpacing, 0, row * NodeSpacing);
            g.tag = tag;
            Node node = Add<Node>(g);
            node.hoverColor = new Color(0.5f, 1f, 0.5f);
            g.GetComponent<NavMeshObstacle>().enabled = false;
            Add<Renderer>(g).material.color = new Color(0.6f, 0.6f, 0.6f);
            Add<Collider>(g);
            walkable.Add(g.transform.position);
        }
        // Start_Point is one column before the grid, in the middle row: Rows / 2 = 1, giving (-2,
        // 0, 2).
        NodeAt("Start_Point", "AI_Start_Point", -1, Rows / 2);
        // n keeps counting across both loops, and odd columns run their rows backwards. So Node_3
        // at (0, 0, 4) is next to Node_4 at (2, 0, 4), and Node_15 ends at (8, 0, 4).
        for (int c = 0, n = 1; c < Columns; c++)
            for (int r = 0; r < Rows; r++)
                NodeAt("Node_" + n++, "Untagged", c, c % 2 == 0 ? r : Rows - 1 - r);
        // One column after the grid in the middle row, at (10, 0, 2).
        NodeAt("Destination_Point", "AI_Destination_Point", Columns, Rows / 2);
        // Passes all 17 points, start and destination included, with the spacing.
        NavMesh.SetWalkablePoints(walkable, NodeSpacing);
    }

    static void TutorialPanels()
    {
        GameObject root = Obj("Tutorial", null, 800, 500);
        Tutorial tutorial = Add<Tutorial>(root);
        tutorial.tutorialRequest = Obj("TutorialRequest", root);
        Label(tutorial.tutorialRequest, "Question", "Would you like a tutorial?");
        Control(tutorial.tutorialRequest, "Tutorial.ProceedTutorial", tutorial);
        Control(tutorial.tutorialRequest, "Tutorial.SkipTutorial", tutorial);
        // Local y -300 from the root at (800, 500) puts the chat panel at screen y 200.
        tutorial.tutorial = Obj("TutorialPanel", root, 0, -300);
        tutorial.tutorialChat = Label(tutorial.tutorial, "TutorialChat", "");
        Control(tutorial.tutorial, "Tutorial.ProceedNextStepTutorial", tutorial);
    }
}
