/*
 * Registers with SceneManager one builder per scene name. Each builder creates the scene's
 * GameObjects, sets their fields, including private ones by reflection, and binds buttons, toggles
 * and fields to methods through persistent listeners that carry a target, a method name and
 * arguments. The builders read the GameAssets stored by Register, so Register must run before any
 * scene loads. The two prefab builders read nothing from it and are called from the GameAssets
 * constructor. MainScene is the largest builder: it wires the managers to each other, then builds
 * seven sliding windows linked by direction, their dialogs, the fusion parts and five difficulty
 * maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The scene builders: each creates the objects its scene holds and sets their fields as the scene file
/// would, with blank placeholders for art and sound. The host and the tests register them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Set only by Register and read by the scene builders, CheatsPanel and AfterFightPanel.
    /// </summary>
    public static GameAssets assets;

    public static void Register(GameAssets gameAssets)
    {
        assets = gameAssets;
        SceneManager.RegisterScene("Logo", Logo);
        // Scenes that get an empty builder load with no objects.
        SceneManager.RegisterScene("Language", () => { });
        SceneManager.RegisterScene("FirstCharacter", () => { });
        SceneManager.RegisterScene("Main", MainScene);
        SceneManager.RegisterScene("Menu", () => { });
        SceneManager.RegisterScene("Presentation", Presentation);
        SceneManager.RegisterScene("Fight", Fight);
        // One empty scene per location type, so every arena name can be loaded.
        foreach (string arena in Enum.GetNames(typeof(MapLocationInfo.LocationType)))
            SceneManager.RegisterScene(arena, () => { });
        SceneManager.RegisterScene("TestAds", TestAdsScene);
        // The two benchmark scenes differ only in the spawn type they pass, 0 or 1.
        SceneManager.RegisterScene("Benchmark", () => Benchmark(0));
        SceneManager.RegisterScene("BenchmarkTextMesh", () => Benchmark(1));
    }

    /// <summary>
    /// The object is parented with worldPositionStays false and positioned afterwards, so x and y
    /// are relative to the parent. It is activated or deactivated last.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, bool active = true, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        if (parent) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component, new() => Go(name, parent, active).AddComponent<T>();

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// The added Image is the Graphic that Program.Clickable requires. The arguments are bound now
    /// and passed on each click, as in SelectWindow("right").
    /// </summary>
    static Button Btn(string name, Transform parent, UnityEngine.Object target, string method, params object[] args)
    {
        Button button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        button.onClick.AddPersistentListener(target, method, args);
        return button;
    }

    /// <summary>
    /// Like Btn, but the listener is bound to value changes.
    /// </summary>
    static Toggle Tgl(string name, Transform parent, UnityEngine.Object target, string method, params object[] args)
    {
        Toggle toggle = Add<Toggle>(name, parent);
        toggle.gameObject.AddComponent<Image>();
        toggle.onValueChanged.AddPersistentListener(target, method, args);
        return toggle;
    }

    /// <summary>Sets a private serialized field, as the inspector does.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    /// <summary>
    /// A root object named Fading that uses a blank texture named black.
    /// </summary>
    static Fading Fading() => Add<Fading>("Fading").Also(f => f.fadeOutTexture = GameAssets.Blank("black"));

    /// <summary>
    /// Runs the setter on the object and returns that object, so it can be configured inside an
    /// expression.
    /// </summary>
    static T Also<T>(this T target, Action<T> set) { set(target); return target; }

    /// <summary>
    /// One blank sprite per name, named prefix plus name, for example "typeBg_Attack".
    /// </summary>
    static Sprite[] Sprites(string prefix, IEnumerable<string> names) => names.Select(n => GameAssets.Sprite(prefix + n)).ToArray();

    /// <summary>
    /// Red falls by 0.15 and blue rises by 0.2 per index: index 0 gives (1, 0.5, 0) and index 4
    /// gives (0.4, 0.5, 0.8).
    /// </summary>
    static Color[] Colors(int count) => Enumerable.Range(0, count).Select(i => new Color(1f - i * 0.15f, 0.5f, i * 0.2f, 1)).ToArray();

    /// <summary>
    /// Blank clips named prefix plus index, for example effect0 to effect2.
    /// </summary>
    static AudioClip[] Clips(string prefix, int count) => Enumerable.Range(0, count).Select(i => GameAssets.Clip(prefix + i)).ToArray();

    /// <summary>The sprite and colour tables a card is filled from, by enum value; MenuManager and AfterFight hold the same.</summary>
    static void CardTables(MonoBehaviour holder)
    {
        // Enum.GetNames returns names in enum value order, so each sprite array lines up with its
        // enum's values.
        string[] types = Enum.GetNames(typeof(CardInfo.AbilityType)), levels = Enum.GetNames(typeof(CardInfo.Level));
        Set(holder, "abilityTypeBg", Sprites("typeBg_", types));
        Set(holder, "abilityTypeIcon", Sprites("typeIcon_", types));
        Set(holder, "abilityUsingBg", Sprites("usingBg_", Enum.GetNames(typeof(CardInfo.UsingType))));
        // The colour counts are fixed at two and five here, not taken from the enums.
        Set(holder, "abilityUsing", Colors(2));
        Set(holder, "levelColor", Colors(5));
        Set(holder, "levelIcon", Sprites("levelIcon_", levels));
        Set(holder, "levelCardBg", Sprites("levelBg_", levels));
    }

    // === Prefabs ===

    /// <summary>The menu's card: images and texts, an info button, and the shop, fusion and inventory panels (off until used).</summary>
    public static GameObject CardPrefab()
    {
        // The card's root is 200 by 300 and holds its CardUiInfo, background image and
        // EventTrigger. The remaining parts are children that CardUiInfo points to.
        GameObject card = Engine.Asset(new GameObject("Card"));
        ((RectTransform)card.transform).sizeDelta = new Vector2(200, 300);
        Transform t = card.transform;
        CardUiInfo ci = card.AddComponent<CardUiInfo>();
        ci.background = card.AddComponent<Image>();
        card.AddComponent<EventTrigger>();
        ci.abilityTypeImageBg = Add<Image>("abilityTypeBg", t);
        ci.abilityTypeImageIcon = Add<Image>("abilityTypeIcon", t);
        ci.abilityUsingBg = Add<Image>("abilityUsingBg", t);
        ci.abilityIcon = Add<Image>("abilityIcon", t);
        ci.levelIcon = Add<Image>("levelIcon", t);
        ci.levelColor = Add<Image>("levelColor", t);
        ci.abilityName = Label("abilityName", t);
        ci.levelText = Label("level", t);
        ci.description = Label("description", t);
        // Calls ViewCardInfo(true) on this card's own CardUiInfo.
        ci.buttonInfo = Btn("info", t, ci, "ViewCardInfo", true).gameObject;
        // The shop, fusion and inventory panels start inactive, and each has its own count label.
        // The fusion and inventory panels are buttons themselves and call SelectCard on their own
        // component.
        CardShopInfo shop = Add<CardShopInfo>("shopInfo", t, false);
        shop.cardPriceText = Label("price", shop.transform);
        shop.cardCountText = Label("count", shop.transform);
        Btn("buy", shop.transform, shop, "BuyCard");
        CardAlchemiInfo alchemi = Add<CardAlchemiInfo>("alchemiInfo", t, false);
        alchemi.cardCountText = Label("count", alchemi.transform);
        alchemi.gameObject.AddComponent<Image>();
        alchemi.gameObject.AddComponent<Button>().onClick.AddPersistentListener(alchemi, "SelectCard");
        CardInventery inventery = Add<CardInventery>("inventeryInfo", t, false);
        inventery.gameObject.AddComponent<Image>();
        inventery.gameObject.AddComponent<Button>().onClick.AddPersistentListener(inventery, "SelectCard");
        return card;
    }

    /// <summary>A fighter's model: animator, weapons, hit boxes and the fight controller.</summary>
    public static GameObject FighterPrefab(CharacterInfo character)
    {
        // The model is named after the character, and that name is what ties it to its
        // CharacterInfo elsewhere.
        GameObject fighter = Engine.Asset(new GameObject(character.name));
        fighter.AddComponent<Animator>();
        WeaponActivator weapons = fighter.AddComponent<WeaponActivator>();
        weapons.rightWeapon = Go("rightWeapon", fighter.transform);
        weapons.leftWeapon = Go("leftWeapon", fighter.transform);
        // A body collider of radius 0.8 and a hit collider of radius 0.5, both visible by default.
        fighter.AddComponent<HitBoxesScript>().hitBoxes = new[]
        {
            new HitBox { collisionType = CollisionType.bodyCollider, radius = 0.8f, defaultVisibility = true },
            new HitBox { collisionType = CollisionType.hitCollider, radius = 0.5f, defaultVisibility = true }
        };
        // The controller and its inventory refer to the same CharacterInfo.
        PlayerFightController controller = fighter.AddComponent<PlayerFightController>();
        controller.character = character;
        controller.inventery = fighter.AddComponent<CharacterInventery>();
        controller.inventery.character = character;
        return fighter;
    }

    // === Scenes ===

    static void Logo()
    {
        // Logo runs on a 6-second timer and holds the Main, FirstCharacter and Language scene
        // names. The root skip button calls its Skip method.
        GameObject go = Go("Logo");
        go.AddComponent<AudioSource>().clip = GameAssets.Clip("logoMusic");
        Logo logo = go.AddComponent<Logo>();
        logo.textMeshPro = Add<TextMeshPro>("logoText").Also(t => t.text = "BRAROLIA");
        logo.textGradient = new TMP_ColorGradient();
        logo.withoutSpace = new List<string>();
        logo.needSpace = new List<string>();
        logo.timeMax = 6;
        logo.sceneMenu = "Main";
        logo.sceneSelectCharacter = "FirstCharacter";
        logo.sceneLanguage = "Language";
        logo.fade = Fading();
        Btn("skip", null, logo, "Skip");
    }

    /// <summary>
    /// TestAds keeps its fields private, so they are set by reflection.
    /// </summary>
    static void TestAdsScene()
    {
        Transform canvas = Go("Canvas").transform;
        GameObject loading = Go("loadingPanel", canvas);
        Label("loadingText", loading.transform, "Loading...");
        TestAds ads = Add<TestAds>("TestAds");
        Set(ads, "loadingPanel", loading);
        Set(ads, "charText", Label("charText", canvas));
        Set(ads, "bookId", "adstest");
        Btn("restart", canvas, ads, "Restart");
        Btn("reward", canvas, ads, "Reward");
    }

    /// <summary>
    /// Benchmark03 gets the spawn type from the registered scene and a placeholder font.
    /// </summary>
    static void Benchmark(int spawnType)
    {
        TMPro.Examples.Benchmark03 benchmark = Add<TMPro.Examples.Benchmark03>("Benchmark");
        benchmark.SpawnType = spawnType;
        benchmark.TheFont = new Font { name = "font" };
    }

    /// <summary>
    /// A full-canvas window of 1080 by 1920 that starts inactive unless the caller asks otherwise.
    /// </summary>
    static UiElement Window(string name, Transform canvas, bool active = false)
    {
        UiElement window = Add<UiElement>(name, canvas, active);
        ((RectTransform)window.transform).sizeDelta = new Vector2(1080, 1920);
        return window;
    }

    /// <summary>A dialog: its background (off until opened), its window, and the window's start below the screen.</summary>
    static Transform Dialog(string name, Transform canvas, UiManager ui, string view, out Image background, out Transform start)
    {
        // The background is transparent and starts inactive, and the window is its child, so the
        // dialog is hidden until the background is switched on.
        background = Add<Image>(name, canvas, false);
        background.color = Color.clear;
        // The start point is a sibling on the canvas 2000 units below, so it stays active while
        // the dialog is closed.
        start = Go(name + "Start", canvas, true, 0, -2000).transform;
        Transform window = Go(name + "Window", background.transform).transform;
        // The close button calls the given view method with false, as in ViewSetting(false).
        Btn("close", window, ui, view, false);
        return window;
    }

    /// <summary>
    /// Builds the main menu scene. The managers are made first and linked to each other, then the
    /// canvas with its windows and dialogs, then the fusion parts, the difficulty maps and the
    /// cheats panel.
    /// </summary>
    static void MainScene()
    {
        GameAssets a = assets;
        string[] locationNames = Enum.GetNames(typeof(MapLocationInfo.LocationType));
        string[] classNames = Enum.GetNames(typeof(FighterManager.FighterClass));

        // The save is restored before MainManager opens the maps by it, as the scene's script order has it.
        DataManager data = Add<DataManager>("DataManager");
        MainManager main = Add<MainManager>("MainManager");
        // Five completion flags, one per difficulty built below.
        main.comlitedLevels = new bool[5];
        main.menuScene = "Menu";
        main.fightScene = "Presentation";
        // One defeated flag per fighter, eleven with the shown assets.
        main.fightingMain = new MainManager.FightingMain { glInfo = a.globalInfo, defeatedFighters = new bool[a.fighters.Length] };
        // One placeholder object per location name, and the eight theme clips from GameAssets.
        main.locationsInfo = new MainManager.LocationsInfo { arena = locationNames.Select(n => new UnityEngine.Object { name = n }).ToArray(), arenaThemes = a.clips };
        // Runs during the build, before the remaining MainManager fields below are set.
        main.LoadNames();
        main.targetObject = main.gameObject.AddComponent<DynamicShadowProjector.DrawTargetObject>();
        MainManager.ExternedComponents ext = main.extendedCompoments = new MainManager.ExternedComponents();
        ext.fading = Fading();
        ext.mainCamera = Add<Camera>("Main Camera");
        ext.cameraPoses = Go("cameraPoses").transform;

        // The audio manager gets its own AudioSource, three effect clips and one music clip.
        ext.audioManager = Add<AudioManager>("AudioManager");
        ext.audioManager.gameObject.AddComponent<AudioSource>();
        ext.audioManager.soundsEffects = Clips("effect", 3);
        ext.audioManager.musics = Clips("music", 1);

        MenuManager menu = ext.menuManager = Add<MenuManager>("MenuManager");
        menu.cardPrefab = a.cardPrefab;
        CardTables(menu);

        // Fusion takes three identical cards, which matches the three card boxes and the fusion
        // hint text built later. One particle object serves all three fusion effects.
        CardManager cm = ext.cardManager = Add<CardManager>("CardManager");
        cm.cards = a.cards;
        cm.needSameCardsToCombine = true;
        cm.cardToCombine = 3;
        cm.alchemiCards = new List<CardInfo>();
        cm.inventeryCards = new List<CardInfo>();
        cm.alchemiCardsObjects = new List<GameObject>();
        cm.inventeryardsObjects = new List<GameObject>();
        cm.alchemiParticles = cm.alchemiCombinedParticles = cm.alchemiExplParticles = a.particle;

        // The localization updater and the data manager are given references to the managers they
        // work with.
        LocalizationUpdate loc = ext.localizationUpdate = Add<LocalizationUpdate>("LocalizationUpdate");
        loc.mainManager = main;
        loc.cardManager = cm;
        loc.globalInfo = a.globalInfo;
        data.mainManager = main;
        data.menuManager = menu;
        data.cardManager = cm;

        // The canvas, the menu's windows and dialogs
        GameObject canvasObject = Go("Canvas");
        ((RectTransform)canvasObject.transform).sizeDelta = new Vector2(1080, 1920);
        // The UiManager sits on the canvas object together with its Canvas and CanvasScaler. Its
        // blocker starts inactive.
        Transform c = canvasObject.transform;
        UiManager ui = ext.uiManager = canvasObject.AddComponent<UiManager>();
        ui.mainCanvas = canvasObject.AddComponent<Canvas>();
        ui.mainCanvasScaler = canvasObject.AddComponent<CanvasScaler>();
        ui.speedWindow = 8;
        ui.blocker = Go("blocker", c, false);
        ui.activeCards = new List<CardUiInfo>();
        ui.passiveCards = new List<CardUiInfo>();
        ui.modelsSetting = new List<GameObject>();

        loc.languagesPanel = Go("languagesPanel", c);
        loc.languagesPanel.AddComponent<AllFlags>();
        foreach (string language in new[] { "English", "Russian" }) Add<Flag>("flag" + language, loc.languagesPanel.transform);

        // Seven windows, and only the menu window starts active.
        UiElement menuW = Window("menuWindow", c, true), shopW = Window("shopWindow", c), characterW = Window("characterWindow", c),
            inventoryW = Window("inventoryWindow", c), fusionW = Window("fusionWindow", c), combineW = Window("combineWindow", c), mapW = Window("mapWindow", c);
        // Each link is set both ways, so a move in one direction and then back returns to the same
        // window. Shop is right of the menu, the fighter window left, the map up and fusion down.
        // Inventory is above the fighter window, and the combine window is below fusion.
        menuW.rightElement = shopW; shopW.leftElement = menuW;
        menuW.leftElement = characterW; characterW.rightElement = menuW;
        characterW.topElement = inventoryW; inventoryW.bottomElement = characterW;
        menuW.bottomElement = fusionW; fusionW.topElement = menuW;
        fusionW.bottomElement = combineW; combineW.topElement = fusionW;
        menuW.topElement = mapW; mapW.bottomElement = menuW;
        ui.activeElement = menuW;

        // Menu window
        Transform m = menuW.transform;
        // The title carries gradientVs with three colours and a MeshRenderer.
        TextMeshPro title = Add<TextMeshPro>("title", m);
        title.text = "CARD FIGHTERS";
        gradientVs titleGradient = title.gameObject.AddComponent<gradientVs>();
        title.gameObject.AddComponent<MeshRenderer>();
        titleGradient.textMeshPro = title;
        titleGradient.gradient = new TMP_ColorGradient();
        titleGradient.colors = Colors(3);
        Text money = Label("money", m);
        // The money background follows the money text's size, plus 20 in width and 10 in height.
        WidthImageAtText moneyBg = Add<WidthImageAtText>("moneyBg", m);
        moneyBg.t = money;
        moneyBg.bg = moneyBg.gameObject.AddComponent<Image>();
        moneyBg.plusWidth = 20;
        moneyBg.plusHeigh = 10;
        // These buttons carry two listeners: one moves to the window, and another fills it.
        // GenerateCards gets 0 for the shop and 1 for fusion, and the fighter window gets its
        // slots.
        Btn("shop", m, ui, "SelectWindow", "right").onClick.AddPersistentListener(menu, "GenerateCards", 0);
        Btn("fighter", m, ui, "SelectWindow", "left").onClick.AddPersistentListener(menu, "GenerateCharacterCardsSlot");
        Btn("fusion", m, ui, "SelectWindow", "down").onClick.AddPersistentListener(menu, "GenerateCards", 1);
        Btn("map", m, ui, "SelectWindow", "up");

        // Shop window
        Transform s = shopW.transform;
        // The shop is right of the menu, so its back button goes left.
        Btn("back", s, ui, "SelectWindow", "left");
        Btn("active", s, ui, "ViewActiveCards", true);
        Btn("passive", s, ui, "ViewActiveCards", false);
        // One button per level, passing the level's name to ChangeLevelAttack.
        foreach (string level in Enum.GetNames(typeof(CardInfo.Level))) Btn(level, s, ui, "ChangeLevelAttack", level);
        // One inactive notice per level, in Level order, that fades after 1.5 seconds at speed 1.
        ui.blockedInfo = Enum.GetNames(typeof(CardInfo.Level)).Select(level =>
        {
            AutoFade notice = Add<AutoFade>("locked" + level, s, false);
            notice.timeToFade = 1.5f;
            notice.fadeSpeed = 1;
            notice.images = new[] { notice.gameObject.AddComponent<Image>() };
            notice.texts = new[] { Label("notice", notice.transform, level + " cards open with a completed difficulty") };
            return notice.gameObject;
        }).ToArray();
        ui.attackCards = (RectTransform)Go("attackCards", s).transform;
        ui.deffenseCards = (RectTransform)Go("deffenseCards", s).transform;
        ui.attackScrollBard = Add<Scrollbar>("attackScrollBar", s);
        ui.defenseScrollBard = Add<Scrollbar>("defenseScrollBar", s);
        Btn("scrollToEnd", s, ui, "ScrollToEnd", true);
        Btn("scrollToStart", s, ui, "ScrollToStart", true);
        Text shopMoney = Label("money", s);
        // The overlay covers the canvas but is transparent and takes no raycasts, so
        // Program.Clickable skips it while raycastTarget stays false. Its button calls CloseInfo
        // on its own CardCloseInfo.
        ui.windowMenu = Add<Image>("windowMenu", c);
        ui.windowMenu.color = Color.clear;
        ui.windowMenu.raycastTarget = false;
        ui.windowMenu.gameObject.AddComponent<Button>();
        ui.windowMenu.GetComponent<Button>().onClick.AddPersistentListener(ui.windowMenu.gameObject.AddComponent<CardCloseInfo>(), "CloseInfo");
        // Both money labels, on the menu and in the shop, are given to the UiManager.
        ui.moneyText = new[] { money, shopMoney };

        // Fighter window: the class, the fighter shown, its info dialog and its card slots
        Transform f = characterW.transform;
        Btn("back", f, ui, "SelectWindow", "right");
        // The three class toggles pass the class name as a string.
        ui.buttonAssasin = Tgl("assasin", f, ui, "ChangeFighterClassSetting", "Assasin");
        ui.buttonWarrior = Tgl("warrior", f, ui, "ChangeFighterClassSetting", "Warrior");
        ui.buttonBodyguard = Tgl("bodyguard", f, ui, "ChangeFighterClassSetting", "Bodyguard");
        // Previous and next pass -1 and +1. The info button opens the setting dialog and then
        // calls ChangeModelSetting with 0.
        Btn("previous", f, menu, "ChangeModelSetting", -1);
        Btn("next", f, menu, "ChangeModelSetting", 1);
        Btn("info", f, ui, "ViewSetting", true).onClick.AddPersistentListener(menu, "ChangeModelSetting", 0);
        ui.characterSettingNameTextHeader = Label("header", f, "Fighter");
        ui.buttonSelectCharacter = Label("selectCharacter", f);
        ui.price = Go("price", f);
        ui.priceModel = Label("priceModel", ui.price.transform);
        ui.buttonInventory = Btn("inventory", f, menu, "GenerateCharacterCardsSlot").gameObject;
        main.fighterInfos = new MainManager.FighterInfos
        {
            fightersManagers = a.fighters,
            fighterModels = new List<GameObject>(),
            shopFighterPos = Go("shopFighterPos", f).transform,
            settingFighterPos = Go("settingFighterPos", f).transform
        };
        // One inactive placeholder per fighter under the setting position, named "model" plus the
        // fighter's name, such as modelKAI.
        foreach (FighterManager fighter in a.fighters) ui.modelsSetting.Add(Go("model" + fighter.nameModel, main.fighterInfos.settingFighterPos, false));
        // Dialog fills the UiManager's background and start position through its out parameters
        // and returns the window that the labels go into.
        Transform settingWindow = Dialog("setting", c, ui, "ViewSetting", out ui.settingBackground, out ui.settingStartPos);
        ui.settingWindow = settingWindow;
        ui.characterSettingNameText = Label("name", settingWindow);
        ui.characterSettingIcon = Add<Image>("icon", settingWindow);
        ui.characterSettingClassText = Label("class", settingWindow);
        ui.characterSettingDescriptionText = Label("description", settingWindow);
        ui.characterSettingAgeText = Label("age", settingWindow);
        ui.characterSettingWeightthText = Label("gender", settingWindow);
        ui.characterSettingGrowthText = Label("height", settingWindow);
        // The question dialog holds only its text and its close button.
        ui.questionWindow = Dialog("question", c, ui, "ViewQuestion", out ui.questionBackground, out ui.questionStartPos);
        Label("text", ui.questionWindow, "Open this slot?");
        // Three panels of two slots each. A click on a slot calls OpenInventery("up").
        ui.attackPanelCard = SlotPanel("attackSlots", f, 2);
        ui.defensePanelCard = SlotPanel("defenseSlots", f, 2);
        ui.activePanelCard = SlotPanel("activeSlots", f, 2);
        ui.statDamageText = Label("statDamage", f);
        ui.statHealthText = Label("statHealth", f);
        ui.statDodgeText = Label("statDodge", f);
        ui.statCriticalChanceText = Label("statCriticalChance", f);
        ui.statBurstInText = Label("statBurstIn", f);
        ui.statBurstOutText = Label("statBurstOut", f);
        ui.statRegenerationText = Label("statRegeneration", f);
        // The inventory window is above the fighter window, so its back button goes down.
        Btn("back", inventoryW.transform, ui, "SelectWindow", "down");
        cm.inventeryGroupPlayerCards = Go("inventeryCards", inventoryW.transform).transform;

        // Fusion: the owned cards, then the three boxes, the price and the animation's parts
        Btn("back", fusionW.transform, ui, "SelectWindow", "up");
        cm.alchemiGroupPlayerCards = Go("alchemiCards", fusionW.transform).transform;
        cm.alchemiInfo = Label("alchemiInfo", fusionW.transform, "Choose a card you own three times").gameObject;
        Transform k = combineW.transform;
        // Leaving the combine window also clears the fusion panels.
        Btn("back", k, ui, "SelectWindow", "up").onClick.AddPersistentListener(cm, "ClearCardAlchemiPanels");
        // The three boxes stay on the canvas while the fusion windows slide, since the cards stay in them.
        Transform boxes = Go("fusionBoxes", c).transform;
        // The boxes sit at x = -250, 0 and 250, from (i - 1) * 250.
        cm.cardBoxes = Enumerable.Range(0, 3).Select(i => Go("cardBox" + i, boxes, true, (i - 1) * 250, 0).transform).ToArray();
        cm.priceCombine = Label("priceCombine", Go("pricePanel", k).transform);
        Btn("combine", k, cm, "Combine");
        // Hidden until a fusion runs; the mask starts inactive and empty.
        cm.buttonSkipCombining = Btn("skipCombining", k, cm, "SkipCombining").gameObject;
        cm.buttonSkipCombining.SetActive(false);
        cm.cardMask = Add<Image>("cardMask", c, false);
        cm.cardMask.gameObject.AddComponent<Mask>();
        cm.cardMask.fillAmount = 0;
        // Particles fly from 300 units below centre to 300 units above.
        cm.startPosParticle = Go("particleStart", c, true, 0, -300).transform;
        cm.endPosParticle = Go("particleEnd", c, true, 0, 300).transform;

        // Map: five difficulties of ten stages, each with its fight button, and the difficulty dialog
        Transform p = mapW.transform;
        // The map is above the menu, so its back button goes down.
        Btn("back", p, ui, "SelectWindow", "down");
        Btn("difficulties", p, ui, "ViewQDifficulty", true);
        // Each difficulty gets an inactive map and a button in the difficulty dialog named after
        // the difficulty. The button generates its map and then closes the dialog. The map and its
        // DifficultyInfo refer to each other.
        ui.qDifficultyWindow = Dialog("qDifficulty", c, ui, "ViewQDifficulty", out ui.qDifficultyBackground, out ui.qDifficultyStartPos);
        main.difficultyMaps = new MapManager[5];
        ui.difInfo = new DifficultyInfo[5];
        for (int d = 0; d < 5; d++)
        {
            MapManager map = main.difficultyMaps[d] = Add<MapManager>("map" + (MainManager.Difficulty)d, p, false);
            DifficultyInfo info = ui.difInfo[d] = Btn(((MainManager.Difficulty)d).ToString(), ui.qDifficultyWindow, map, "GenerateMap").gameObject.AddComponent<DifficultyInfo>();
            info.GetComponent<Button>().onClick.AddPersistentListener(ui, "ViewQDifficulty", false);
            info.difficulty = (MainManager.Difficulty)d;
            info.lockedImage = Go("locked", info.transform);
            map.diffInfo = info;
            map.enemyesInMap = new List<int>();
            map.locationIconParent = Go("locationIcons", map.transform).transform;
            map.lineRenderer = map.gameObject.AddComponent<UILineRenderer>();
            // Named iconPlayer so that Screen prints the marker's sprite and position.
            map.playerIcon = Add<Image>("iconPlayer", map.transform).Also(i => i.sprite = GameAssets.Sprite("marker")).transform;
            Btn("regenerate", map.transform, map, "ReGenerateMap");
            Btn("fight", map.transform, main, "StartFight");
            // Ten stages per map, placed at x = i * 100 and alternating between y = 0 and 100, so
            // stage 3 sits at (300, 100). Stage 9 is the boss and stage 4 the semi-boss. Each
            // enemy sprite table has one sprite per class plus a Completed one, such as
            // "normalCompleted".
            map.locations = Enumerable.Range(0, 10).Select(i =>
            {
                MapLocationInfo stage = Add<MapLocationInfo>("stage" + i, map.transform);
                stage.transform.localPosition = new Vector3(i * 100, i % 2 * 100, 0);
                stage.difManager = map;
                stage.enemyType = i == 9 ? MapLocationInfo.EnemyType.Boss : i == 4 ? MapLocationInfo.EnemyType.SemiBoss : MapLocationInfo.EnemyType.Normal;
                stage.iconStageClass = Add<Image>("iconStageClass", stage.transform);
                stage.iconLocation = Add<Image>("iconLocation", stage.transform);
                stage.locationsSprites = Sprites("", locationNames);
                stage.normalEnemySprites = Sprites("normal", classNames.Append("Completed"));
                stage.semiBossEnemySprites = Sprites("semiBoss", classNames.Append("Completed"));
                stage.bossEnemySprites = Sprites("boss", classNames.Append("Completed"));
                return stage;
            }).ToList();
        }

        // Cheats
        Cheats cheats = CheatsPanel(c);
        cheats.menu = true;
        Btn("cheats", m, cheats.gameObject, "SetActive", true);
        Btn("addMoney", cheats.transform, cheats, "_CheatAddMoney");
        Btn("openAllDifficulty", cheats.transform, cheats, "OpenAllDifficulty");
        Btn("resetData", cheats.transform, cheats, "_CheatResetData");
    }

    static RectTransform SlotPanel(string name, Transform parent, int count)
    {
        // Builds a panel of count slot buttons named after the panel plus an index, such as
        // attackSlots0. Each slot is cleared to a transparent colour and has five level colours.
        RectTransform panel = (RectTransform)Go(name, parent).transform;
        for (int i = 0; i < count; i++)
        {
            CardSlotSettingCharacter slot = Add<CardSlotSettingCharacter>(name + i, panel);
            slot.gameObject.AddComponent<Image>();
            slot.gameObject.AddComponent<Button>().onClick.AddPersistentListener(slot, "OpenInventery", "up");
            slot.slotFrame = Add<Image>("frame", slot.transform);
            slot.abilityTypeImage = Add<Image>("abilityType", slot.transform);
            slot.abilityIcon = Add<Image>("iconCard", slot.transform);
            slot.colorEmptySlot = Color.clear;
            slot.colorLevels = Colors(5);
        }
        return panel;
    }

    static Cheats CheatsPanel(Transform canvas)
    {
        // Shared by the menu and fight scenes, which add their own cheat buttons. The frame rate
        // field reaches ApplyFrameRate only through onEndEdit, as Program.Type fires it.
        Cheats cheats = Add<Cheats>("cheatsPanel", canvas);
        cheats.globalInfo = assets.globalInfo;
        cheats.sounds = Clips("cheat", 3);
        cheats.tutorMode = Tgl("trainingMode", cheats.transform, cheats, "ChangeTrainingMode");
        cheats.cpuController = Tgl("cpuControl", cheats.transform, cheats, "ChangeCPU");
        cheats.textFrameRate = Add<InputField>("frameRate", cheats.transform);
        cheats.textFrameRate.onEndEdit.AddPersistentListener(cheats, "ApplyFrameRate");
        Btn("close", cheats.transform, cheats.gameObject, "SetActive", false);
        return cheats;
    }

    /// <summary>
    /// The two fighters start at x = -6 and 6 and are given points at -2 and 2 to move to. The
    /// canvas starts inactive. After a 3-second delay the presentation's next scene is Fight.
    /// </summary>
    static void Presentation()
    {
        GameAssets a = assets;
        CharactersPresent present = Add<CharactersPresent>("CharactersPresent");
        present.globalInfo = a.globalInfo;
        present.poseAnim = new RuntimeAnimatorController { name = "pose" };
        present.fightScene = "Fight";
        present.playerPos = Go("playerPos", null, true, -6, 0).transform;
        present.playerMoveTo = Go("playerMoveTo", null, true, -2, 0).transform;
        present.enemyPos = Go("enemyPos", null, true, 6, 0).transform;
        present.enemyMoveTo = Go("enemyMoveTo", null, true, 2, 0).transform;
        present.canvas = Go("Canvas", null, false);
        Transform c = present.canvas.transform;
        present.playerName = Label("playerName", c);
        present.playerClass = Label("playerClass", c);
        present.playerGradient = Add<Gradient>("playerGradient", c);
        present.enemyName = Label("enemyName", c);
        present.enemyClass = Label("enemyClass", c);
        present.enemyGradient = Add<Gradient>("enemyGradient", c);
        present.playerParticles = Add<ParticleSystem>("playerParticles");
        present.enemyParticles = Add<ParticleSystem>("enemyParticles");
        present.classColor = Colors(3);
        present.fightDelay = 3;
        Fading();
    }

    /// <summary>
    /// Builds the fight scene: FightManager and its card manager on one object, the inactive UFE
    /// object with its battle GUI, and then a canvas with the victory panel, cheats and pause
    /// panel.
    /// </summary>
    static void Fight()
    {
        GameAssets a = assets;
        GameObject managers = Go("FightManager");
        managers.AddComponent<AudioSource>();
        FightManager fm = managers.AddComponent<FightManager>();
        fm.globalInfo = a.globalInfo;
        fm.gaugeCoast = new int[2];
        fm.activeCardsManager = managers.AddComponent<CardsActiveManager>();

        // The engine's object, with its battle GUI, switched on by FightManager
        GameObject ufeObject = Go("UFE", null, false);
        UFE ufe = ufeObject.AddComponent<UFE>();
        ufe.globalInfo = a.globalInfo;
        fm.ufe = ufeObject;
        BattleGui gui = Add<BattleGui>("BattleGui", ufeObject.transform);
        gui.spellButtons = new GameObject[2];
        gui.spellIcons = new Image[2];
        gui.spellTouchSprite = new ControlFreak2.TouchButtonSpriteAnimator[2];
        gui.spellButtonIsActive = new bool[2];
        // Two spell buttons, spell1 and spell2. Each holds an "icon" image that Screen prints, and
        // each has the sprite animator that Screen reads for the spell lines.
        for (int i = 0; i < 2; i++)
        {
            gui.spellTouchSprite[i] = Add<ControlFreak2.TouchButtonSpriteAnimator>("spell" + (i + 1), gui.transform);
            gui.spellButtons[i] = gui.spellTouchSprite[i].gameObject;
            gui.spellIcons[i] = Add<Image>("icon", gui.spellButtons[i].transform);
        }
        gui.disabledColor = new Color(0.3f, 0.3f, 0.3f, 1);
        gui.attackColor = Color.red;
        gui.defenseColor = Color.green;
        gui.gaugeCoast = new int[2];
        Add<CfSpecialMoveIcon>("specialMoveIcons", gui.transform).specialIcon = new[] { Add<Image>("specialIcon", gui.transform) };

        Transform c = Go("Canvas").transform;
        // The victory screen is the after-fight panel, which starts inactive.
        ufe.victoryScreen = AfterFightPanel(c);
        Cheats cheats = CheatsPanel(c);
        Btn("cheats", c, cheats.gameObject, "SetActive", true);
        Btn("addHealth", cheats.transform, cheats, "AddHealth");
        Btn("addGauge", cheats.transform, cheats, "AddGauge");
        Btn("reduceHealth", cheats.transform, cheats, "ReduceHealth");
        Btn("addGaugeEnemy", cheats.transform, cheats, "AddGaugeEnemy");
        // The pause panel starts inactive; pause switches it on and resume switches it off.
        GameObject pause = Go("pausePanel", c, false);
        pause.AddComponent<PauseADS>();
        Btn("resume", pause.transform, pause, "SetActive", false);
        Btn("pause", c, pause, "SetActive", true);
        Fading();
    }

    /// <summary>
    /// Builds the after-fight panel, inactive at first. It holds an extra-life offer with a
    /// 10-second timer bar of 600 by 20, and a standard window with buttons to the menu and the
    /// next stage. It also has round texts and a card reward area that starts inactive. Its next
    /// fight goes through the Presentation scene, and its menu goes to Main.
    /// </summary>
    static GameObject AfterFightPanel(Transform canvas)
    {
        GameAssets a = assets;
        AfterFight after = Add<AfterFight>("afterFight", canvas, false);
        Transform t = after.transform;
        after.globalInfo = a.globalInfo;
        after.cardPrefab = a.cardPrefab;
        after.cardExplosion = after.cardShine = a.particle;
        CardTables(after);
        after.fightScene = "Presentation";
        after.menuScene = "Main";
        after.extraLife = Go("extraLife", t, false);
        Label("offer", after.extraLife.transform, "Continue with an extra life?");
        Btn("extraLife", after.extraLife.transform, after, "ExtraLife");
        Btn("cancelExtraLife", after.extraLife.transform, after, "CancelExtraLife");
        after.barTimerExtraLife = (RectTransform)Go("timerBar", after.extraLife.transform).transform;
        after.barTimerExtraLife.sizeDelta = new Vector2(600, 20);
        after.timeExtraLifeMax = 10;
        after.standardWindowAfterBattle = Go("standardWindow", t);
        Transform w = after.standardWindowAfterBattle.transform;
        after.btnMenu = Btn("toMainMenu", w, after, "_buttonToMainMenu").gameObject;
        after.btnNext = Btn("nextStage", w, after, "_buttonNestStage").gameObject;
        after.imageNextReplay = Add<Image>("nextIcon", after.btnNext.transform);
        after.replayIcon = GameAssets.Sprite("replay");
        after.textRoundInfo = Label("roundInfo", t);
        after.textReward = Label("reward", t);
        after.textEnemyStatus = Label("enemyStatus", t);
        after.textIdBattle = Label("battle", t);
        after.textLives = Label("lives", t);
        after.EnemyIcon = Add<Image>("enemyIcon", t);
        after.cardReward = Go("cardReward", t, false);
        after.cardParent = after.cardReward.transform;
        return after.gameObject;
    }
}
