/*
 * Tests the menu scene end to end. Each test either writes a campaign save through
 * Harness.StartWith or starts with none, then drives the running game with text commands such as
 * click and wait. It checks both the screen text that Program returns and the live objects reached
 * through Main, Scenes.assets and Harness.Cell. Save round trips are confirmed by calling
 * SaveManager.Instance.LoadData and reading Harness.Cell again. Restarts are confirmed by calling
 * Start once more on the same save folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The menu's jobs: start and save restore, windows, shop, preview, fusion, card slots and the map.</summary>
public class MenuJobTests
{
    /// <summary>
    /// xUnit makes a new class instance for every test, so each test gets its own Harness and a new
    /// temp save folder. Whatever one test saves there carries over between the Start calls inside
    /// that test.
    /// </summary>
    readonly Harness game = new Harness();
    /// <summary>
    /// Recomputed on every read, so after each Start it runs FindObjectOfType again against the
    /// scene that is loaded at that moment.
    /// </summary>
    static MainManager Main => Harness.Find<MainManager>();
    /// <summary>
    /// Shared fighter assets, indexed by the same ids the save uses; for example, enemyesFighters
    /// value 5 is expected to load as Fighters[5].
    /// </summary>
    static FighterManager[] Fighters => Scenes.assets.fighters;

    [Fact]
    public void StartRestoresTheSaveIntoTheMenu()
    {
        // Every field set here is written by StartWith's SaveData and has to come back through the
        // load on the second Start.
        game.StartWith("Main", cell =>
        {
            cell.money = 1234;
            // Ids 2, 2 and 40 are expected back in that order as two CARD_DAMAGE_Rare and one
            // CARD_BOLT_Common, so both duplicates and order survive the load.
            cell.playerCards.AddRange(new[] { 2, 2, 40 });
            // Finishing difficulty 0 is what the asserts tie to difficulty map 1 being open, while
            // map 2 stays closed.
            cell.endDifficulty[0] = true;
            // activeDifficulty 1 is expected to become Difficulty.Medium and mark
            // difficultyMaps[1] as the active map.
            cell.activeDifficulty = 1;
            cell.idBattle = 2;
            cell.boughtCharacters[4] = true;
            // These arrays are indexed [difficulty, location]: enemy 5 and location type 3 at the
            // first location of map 1 come back as Fighters[5] and Forest.
            cell.enemyesFighters[1, 0] = 5;
            cell.locationsId[1, 0] = 3;
            // The -1 entry loads as a null slot: slot 0 of KAI's passive attack cards gets card id
            // 2 and slot 1 stays empty.
            cell.charactersPassiveAttackCards["KAI"] = new[] { 2, -1 };
            // As the asserts show, the KAI key lands on Fighters[0] and the MIRA key on
            // Fighters[1].
            cell.charactersActiveDefenseCards["MIRA"] = new[] { 55 };
        });
        // Money is checked on the screen read after a 0.1 second wait, not on the screen that
        // Start returned.
        string screen = game.Do("wait 0.1");
        Assert.Contains("menuWindow/money: 1234", screen);
        Assert.Equal(new[] { "CARD_DAMAGE_Rare", "CARD_DAMAGE_Rare", "CARD_BOLT_Common" }, Main.extendedCompoments.cardManager.playerCards.Select(c => c.name));
        Assert.True(Main.difficultyMaps[1].diffInfo.isOpen);
        Assert.False(Main.difficultyMaps[2].diffInfo.isOpen);
        Assert.Equal(MainManager.Difficulty.Medium, Main.difficulty);
        Assert.True(Main.difficultyMaps[1].diffInfo.isActive);
        Assert.Equal(2, Main.difficultyMaps[1].diffInfo.battleComplited);
        Assert.True(Main.fighterInfos.boughtFighters[4]);
        Assert.Same(Fighters[5], Main.difficultyMaps[1].locations[0].enemyFighter);
        Assert.Equal(MapLocationInfo.LocationType.Forest, Main.difficultyMaps[1].locations[0].locationType);
        Assert.Same(Harness.Card("CARD_DAMAGE_Rare"), Fighters[0].passiveCards.attackCards[0]);
        Assert.Null(Fighters[0].passiveCards.attackCards[1]);
        Assert.Same(Harness.Card("CARD_HEAL_Common"), Fighters[1].activeCards.defenseCards[0]);

        // The remaining asserts check data the scene loads without the save: the Menu scene, the
        // hidden language panel, fighter text and stats, card values and prices, and the first
        // language's strings.
        Assert.Contains("Menu", SceneManager.LoadedNames);
        Assert.False(Harness.Named("languagesPanel").activeSelf);
        Assert.Equal("Kai", Fighters[0].character.characterName);
        Assert.Equal("A quick blade from the eastern hills.", Fighters[0].description);
        Assert.Equal(1000, Fighters[0].character.lifePoints);
        Assert.Equal(30, Harness.Card("CARD_DAMAGE_Rare").value);
        Assert.Equal(400, Harness.Card("CARD_DAMAGE_Rare").price);
        Assert.Equal(600, Harness.Card("CARD_BOLT_Rare").price);
        Assert.Equal("Round", Scenes.assets.globalInfo.languages[0].round);
    }

    [Fact]
    public void FirstRunWithNoSaveFileStartsANewCampaign()
    {
        // No StartWith here, so the folder holds no save; starting does not create campain.sav,
        // yet Harness.Cell still holds a new campaign.
        string screen = game.Start("Main");
        Assert.False(File.Exists(Path.Combine(game.save, "campain.sav")));
        Assert.Contains("menuWindow/money: 0", game.Do("wait 0.1"));
        // The new campaign sizes boughtCharacters to the fighter list and has fighter 0 owned.
        Assert.Equal(Fighters.Length, Harness.Cell.boughtCharacters.Length);
        Assert.True(Harness.Cell.boughtCharacters[0]);
        Assert.Empty(Main.extendedCompoments.cardManager.playerCards);
        Assert.True(Main.difficultyMaps[0].diffInfo.isActive);
    }

    [Fact]
    public void WindowsSlideAndDialogsShowTheFighter()
    {
        game.Start("Main");
        // Each click is followed by a wait so the window slide has finished before its active
        // state is checked.
        game.Do("click shop", "wait 1");
        Assert.True(Harness.Named("shopWindow").activeSelf);
        Assert.False(Harness.Named("menuWindow").activeSelf);
        game.Do("click scrollToEnd", "wait 1");
        // The two checks read different bars: scrollToEnd should leave the attack bar at 1, and
        // scrollToStart the defense bar at 0.
        Assert.Equal(1, Main.extendedCompoments.uiManager.attackScrollBard.value);
        game.Do("click scrollToStart", "wait 1");
        Assert.Equal(0, Main.extendedCompoments.uiManager.defenseScrollBard.value);

        // In the character window, next moves the temporary selection to id 3, which is priced
        // 500, so the button reads Buy instead of Selected.
        string screen = game.Do("click shopWindow/back", "click fighter", "wait 1");
        Assert.Contains("selectCharacter: Selected", screen);
        screen = game.Do("click next");
        Assert.Contains("selectCharacter: Buy", screen);
        Assert.Contains("price/priceModel: 500", screen);
        Assert.Equal(3, Main.extendedCompoments.menuManager.selectedCharacterIdTemporarily);

        // The info dialog shows the bodyguard's details, and after close it needs a 2 second wait
        // before it leaves the screen.
        screen = game.Do("click bodyguard", "click info", "wait 1");
        Assert.Contains("settingWindow/name: Odin", screen);
        Assert.Contains("settingWindow/class: Bodyguard", screen);
        Assert.Contains("settingWindow/age: Unknown", screen);
        Assert.Contains("settingWindow/gender: Female", screen);
        Assert.Contains("settingWindow/height: 180", screen);
        Assert.DoesNotContain("settingWindow", game.Do("click settingWindow/close", "wait 2"));

        game.Do("click characterWindow/back", "wait 1", "click map", "wait 1");
        Assert.Contains("qDifficultyWindow/Easy", game.Do("click difficulties", "wait 1"));
        Assert.DoesNotContain("qDifficultyWindow", game.Do("click qDifficultyWindow/close", "wait 2"));
        // The question window is opened by a direct call rather than a click and given 1 second to
        // appear.
        Main.extendedCompoments.uiManager.ViewQuestion(true);
        Assert.Contains("questionWindow/text: Open this slot?", game.Do("wait 1"));
    }

    [Fact]
    public void ShopListsFiltersAndSells()
    {
        // With 250 money, the shop's first list shows CARD_DAMAGE_Common at price 100 but neither
        // CARD_HEAL_Common nor any Uncommon card.
        game.StartWith("Main", cell => cell.money = 250);
        string screen = game.Do("click shop", "wait 1");
        Assert.Contains("CARD_DAMAGE_Common/shopInfo/price: 100", screen);
        Assert.Contains("CARD_DAMAGE_Common/shopInfo/count: 0", screen);
        Assert.DoesNotContain("CARD_HEAL_Common", screen);
        Assert.DoesNotContain("CARD_DAMAGE_Uncommon", screen);

        // The active tab swaps the list, and each description has the card's value filled into its
        // color tag.
        screen = game.Do("click active");
        Assert.Contains("CARD_HEAL_Common/description: Restores <color=green>100</color> life.", screen);
        Assert.Contains("CARD_STRIKE_Common/description: A strike that deals <color=red>90</color> damage.", screen);
        Assert.DoesNotContain("CARD_DAMAGE_Common", screen);

        // With no difficulty finished, clicking Rare shows the lockedRare notice and leaves the
        // Common active cards listed.
        screen = game.Do("click Rare");
        Assert.Contains("lockedRare/notice", screen);
        Assert.Contains("CARD_HEAL_Common", screen);
        Assert.DoesNotContain("CARD_HEAL_Rare", screen);

        // The purchase leaves 100 money and adds id 55 to playerCards; LoadData shows both were
        // written to the save.
        screen = game.Do("click CARD_HEAL_Common/buy");
        Assert.Contains("shopWindow/money: 100", screen);
        Assert.Contains("CARD_HEAL_Common/shopInfo/count: 1", screen);
        SaveManager.Instance.LoadData();
        Assert.Equal(100, Harness.Cell.money);
        Assert.Equal(new[] { 55 }, Harness.Cell.playerCards);

        // A second click on buy changes neither the money nor the count.
        screen = game.Do("click CARD_HEAL_Common/buy");
        Assert.Contains("shopWindow/money: 100", screen);
        Assert.Contains("CARD_HEAL_Common/shopInfo/count: 1", screen);
    }

    [Fact]
    public void EarnedLevelShowsItsCards()
    {
        // With endDifficulty[1] set, the Uncommon tab lists its damage card at 200, hides the
        // Common one and shows no lock.
        game.StartWith("Main", cell => cell.endDifficulty[1] = true);
        string screen = game.Do("click shop", "wait 1", "click Uncommon");
        Assert.Contains("CARD_DAMAGE_Uncommon/shopInfo/price: 200", screen);
        Assert.DoesNotContain("CARD_DAMAGE_Common", screen);
        Assert.DoesNotContain("lockedUncommon", screen);
    }

    [Fact]
    public void PreviewShowsAnEnlargedCopyWithoutButtonsUntilClosed()
    {
        game.Start("Main");
        // The info button opens a (Clone) copy of the card. The copy shows the card's text, but it
        // appears in no entry of the first [buttons] line, has no CardUiInfo and is wider than
        // 390.
        string screen = game.Do("click shop", "wait 1", "click CARD_HEALTH_Common/info", "wait 1");
        Assert.Contains("CARD_HEALTH_Common(Clone)/description: Adds <color=green>100</color> life.", screen);
        Assert.DoesNotContain("(Clone)/", screen.Split('\n').First(l => l.StartsWith("[buttons]")));
        GameObject copy = Harness.Named("CARD_HEALTH_Common(Clone)");
        Assert.Null(copy.GetComponent<CardUiInfo>());
        Assert.True(((RectTransform)copy.transform).sizeDelta.x > 390);
        Assert.Contains("Canvas/windowMenu", screen);

        // Clicking the windowMenu backdrop removes both the copy and the backdrop itself.
        screen = game.Do("click windowMenu");
        Assert.DoesNotContain("(Clone)", screen);
        Assert.DoesNotContain("Canvas/windowMenu", screen);
    }

    [Fact]
    public void FusionTakesThreeCopiesAndGrantsTheNextLevel()
    {
        // Ids 0, 0, 0 are three CARD_DAMAGE_Common copies and id 15 is one CARD_HEALTH_Common,
        // with 100 money.
        game.StartWith("Main", cell => { cell.money = 100; cell.playerCards.AddRange(new[] { 0, 0, 0, 15 }); });
        string screen = game.Do("click fusion", "wait 1");
        Assert.Contains("CARD_DAMAGE_Common/alchemiInfo/count: 3", screen);
        CardUiInfo health = Harness.Named("CARD_HEALTH_Common").GetComponent<CardUiInfo>();
        // The single health card is Blocked and its color is the first level color times 0.3;
        // clicking it must leave combinedCard null.
        Assert.Equal(CardUiInfo.Interactive.Blocked, health.interactiveType);
        Assert.Equal(Main.extendedCompoments.menuManager.levelColor[0] * 0.3f, health.levelColor.color);

        game.Do("click CARD_HEALTH_Common/alchemiInfo");
        Assert.Null(Main.extendedCompoments.cardManager.combinedCard);

        // Choosing the damage card shows a fusion price of 50 and puts three clones of it on
        // screen.
        screen = game.Do("click CARD_DAMAGE_Common/alchemiInfo", "wait 1");
        Assert.Contains("pricePanel/priceCombine: 50", screen);
        Assert.Equal(3, Engine.AllObjects.Count(g => g.name == "CARD_DAMAGE_Common(Clone)"));

        // Combining spends 50 of the 100, removes the three Common copies and appends
        // CARD_DAMAGE_Uncommon; in the save the list becomes [15, 1].
        screen = game.Do("click combine");
        Assert.Contains("analytics: Combine Card {Damage: Uncommon}", screen);
        Assert.Equal(50, Main.money);
        Assert.Equal(new[] { "CARD_HEALTH_Common", "CARD_DAMAGE_Uncommon" }, Main.extendedCompoments.cardManager.playerCards.Select(c => c.name));
        SaveManager.Instance.LoadData();
        Assert.Equal(new[] { 15, 1 }, Harness.Cell.playerCards);
        Assert.Equal(50, Harness.Cell.money);

        // After 14 seconds every clone and the card mask should be gone, with the combine window
        // back on screen.
        screen = game.Do("wait 14");
        Assert.DoesNotContain("Card(Clone)", screen);
        Assert.DoesNotContain("(Clone)", screen);
        Assert.Contains("combineWindow/combine", screen);
        Assert.False(Main.extendedCompoments.cardManager.cardMask.gameObject.activeSelf);
    }

    [Fact]
    public void FusionWithTooLittleMoneyOrOfAnEpicCardChangesNothing()
    {
        // 40 money is below the 50 price shown in the previous test, so combine leaves money and
        // cards unchanged and doAlchemi stays false.
        game.StartWith("Main", cell => { cell.money = 40; cell.playerCards.AddRange(new[] { 0, 0, 0 }); });
        game.Do("click fusion", "wait 1", "click CARD_DAMAGE_Common/alchemiInfo", "wait 1", "click combine");
        Assert.Equal(40, Main.money);
        Assert.Equal(3, Main.extendedCompoments.cardManager.playerCards.Count);
        Assert.False(Main.extendedCompoments.cardManager.doAlchemi);

        // This second StartWith reuses the same folder, which still holds the earlier 0, 0, 0;
        // without Clear the list would be 0, 0, 0, 4, 4, 4. Three Epic copies with ample money
        // still leave the save at [4, 4, 4].
        game.StartWith("Main", cell => { cell.money = 5000; cell.playerCards.Clear(); cell.playerCards.AddRange(new[] { 4, 4, 4 }); });
        game.Do("click fusion", "wait 1", "click CARD_DAMAGE_Epic/alchemiInfo", "wait 1", "click combine");
        Assert.Equal(5000, Main.money);
        Assert.Equal(new[] { 4, 4, 4 }, Harness.Cell.playerCards);
        Assert.False(Main.extendedCompoments.cardManager.doAlchemi);
    }

    [Fact]
    public void FusionNeedingFewerThanThreeCopiesTakesWhatThereIs()
    {
        game.StartWith("Main", cell => { cell.money = 100; cell.playerCards.AddRange(new[] { 0, 15 }); });
        // Set after the restart and before fusion opens, so that this scene's card manager asks
        // for a single copy.
        Main.extendedCompoments.cardManager.cardToCombine = 1;
        game.Do("click fusion", "wait 1", "click CARD_DAMAGE_Common/alchemiInfo", "wait 1");
        string screen = null;
        // Runs the click on a background thread with a 10 second Join, so a hang fails the test
        // instead of blocking the run or keeping the process alive.
        System.Threading.Thread combine = new System.Threading.Thread(() => screen = Program.Command("click combine")) { IsBackground = true };
        combine.Start();
        Assert.True(combine.Join(10000));
        Assert.DoesNotContain("exception:", screen);
        // Taking one copy from a single id 0 gives the same result as taking three: [15, 1] and 50
        // money.
        Assert.Equal(new[] { 15, 1 }, Harness.Cell.playerCards);
        Assert.Equal(50, Harness.Cell.money);
    }

    [Fact]
    public void SlotListsCardsOfItsTypeAndEquipsOneThatSurvivesARestart()
    {
        // Only CARD_DAMAGE_Common is offered for attack slot 0; the health and strike cards are
        // left out.
        game.StartWith("Main", cell => cell.playerCards.AddRange(new[] { 0, 15, 30 }));
        string screen = game.Do("click fighter", "wait 1", "click attackSlots0", "wait 1");
        Assert.Contains("CARD_DAMAGE_Common/inventeryInfo", screen);
        Assert.DoesNotContain("CARD_HEALTH_Common", screen);
        Assert.DoesNotContain("CARD_STRIKE_Common", screen);

        // Equipping fills the fighter's slot and the KAI save entry, with -1 in the unfilled slot
        // 1.
        screen = game.Do("click CARD_DAMAGE_Common/inventeryInfo", "wait 1");
        Assert.Contains("attackSlots0/iconCard = CARD_DAMAGE", screen);
        Assert.Same(Harness.Card("CARD_DAMAGE_Common"), Fighters[0].passiveCards.attackCards[0]);
        Assert.Equal(new[] { 0, -1 }, Harness.Cell.charactersPassiveAttackCards["KAI"]);

        screen = game.Do("click activeSlots1", "wait 1");
        Assert.DoesNotContain("CARD_STRIKE_Common", screen);

        // Starting again on the same folder must bring the equipped card back into Fighters[0].
        game.Start("Main");
        Assert.Same(Harness.Card("CARD_DAMAGE_Common"), Fighters[0].passiveCards.attackCards[0]);
    }

    [Fact]
    public void CardOfAnotherTypeIsNotEquipped()
    {
        game.Start("Main");
        // A CardInventery built by hand lets SelectCard run without the UI. Each call pairs a card
        // with a slot type it does not match: damage with passive defense, then damage with active
        // attack, then strike with active combine.
        CardInventery inventery = new GameObject("inventery").AddComponent<CardInventery>();
        inventery.card = Harness.Card("CARD_DAMAGE_Common");
        inventery.fighter = Fighters[0];
        inventery.aType = CardInfo.AbilityType.Defense;
        inventery.uType = CardInfo.UsingType.Passive;
        inventery.SelectCard();
        inventery.aType = CardInfo.AbilityType.Attack;
        inventery.uType = CardInfo.UsingType.Active;
        inventery.SelectCard();
        // One empty combine slot is provided so the Combine call has a slot it could fill, which
        // gives the null check below meaning.
        Fighters[0].activeCards.combineCards = new CardInfo[1];
        inventery.card = Harness.Card("CARD_STRIKE_Common");
        inventery.aType = CardInfo.AbilityType.Combine;
        inventery.SelectCard();
        // Every mismatched slot stays null, and none of the three save dictionaries gets an entry.
        Assert.All(Fighters[0].passiveCards.defenseCards.Concat(Fighters[0].activeCards.attackCards).Concat(Fighters[0].activeCards.combineCards), Assert.Null);
        Assert.Empty(Harness.Cell.charactersPassiveDefenseCards);
        Assert.Empty(Harness.Cell.charactersActiveAttackCards);
        Assert.Empty(Harness.Cell.charactersActiveCombineCards);
    }

    [Fact]
    public void MapIsGeneratedSavedRestoredAndRegeneratedAfterAFighterChange()
    {
        // idBattle 2 in the save should put the player icon at location 2 of the generated Easy
        // map.
        game.StartWith("Main", cell => cell.idBattle = 2);
        game.Do("click map", "wait 1", "click difficulties", "wait 1", "click Easy", "wait 3");
        MapManager map = Main.difficultyMaps[0];
        int[] enemies = map.locations.Select(l => l.idEnemyFighter).ToArray();
        // Generation yields ten different enemies, none of them id 0, and sets the generated flag
        // for difficulty 0.
        Assert.Equal(10, enemies.Distinct().Count());
        Assert.DoesNotContain(0, enemies);
        Assert.True(Harness.Cell.difficultyIsGenerated[0]);
        // Row 0 of enemyesFighters stores the enemies in map order; locations 4 and 9 have the
        // Vilage and Throne types.
        Assert.Equal(enemies, Enumerable.Range(0, 10).Select(i => Harness.Cell.enemyesFighters[0, i]));
        Assert.Equal(MapLocationInfo.LocationType.Vilage, map.locations[4].locationType);
        Assert.Equal(MapLocationInfo.LocationType.Throne, map.locations[9].locationType);
        Assert.True(Vector3.Distance(map.playerIcon.position, map.locations[2].iconStageClass.transform.position) < 1);
        MapLocationInfo.LocationType[] locations = map.locations.Select(l => l.locationType).ToArray();

        // A restart reads the map back from the save, so the enemy ids, the location types and the
        // enemyFighter references all match the first run.
        game.Start("Main");
        game.Do("click map", "wait 1", "click difficulties", "wait 1", "click Easy", "wait 1");
        map = Main.difficultyMaps[0];
        Assert.Equal(enemies, map.locations.Select(l => l.idEnemyFighter));
        Assert.Equal(locations, map.locations.Select(l => l.locationType));
        Assert.Equal(enemies.Select(i => Fighters[i]), map.locations.Select(l => l.enemyFighter));

        // Selecting the fighter that stands at location 3 and pressing regenerate replaces that
        // enemy. The ten stay distinct, the save follows the change, and location 4 keeps its own
        // enemy.
        Main.extendedCompoments.menuManager.selectedCharacterId = enemies[3];
        game.Do("click mapEasy/regenerate");
        Assert.NotEqual(enemies[3], map.locations[3].idEnemyFighter);
        Assert.Equal(10, map.locations.Select(l => l.idEnemyFighter).Distinct().Count());
        Assert.Equal(map.locations[3].idEnemyFighter, Harness.Cell.enemyesFighters[0, 3]);
        Assert.Equal(enemies[4], map.locations[4].idEnemyFighter);
    }
}
