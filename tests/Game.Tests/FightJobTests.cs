/*
 * Drives the game from the main menu through the presentation, the fight and the after-fight panel
 * with a Harness, and checks both the text the harness reports for each screen and the state left
 * in the save cell, FightInventory and UFE's players. Most tests start from a save set up by a
 * delegate, go through ToPresentation or ToFight, then press fighter buttons or click named
 * objects. They compare life, gauge and reward figures against values worked out from the cards in
 * play. ToFight turns crits and dodges off once the fight exists, so damage figures are exact
 * unless a test raises those stats again. The static accessors read whichever fighters and
 * inventory are current, so they follow each scene load.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The fight's jobs: starting it, the presentation, the fight, the after-fight panel and the cheats.</summary>
public class FightJobTests
{
    /// <summary>
    /// xUnit builds a new FightJobTests for each fact, so each test gets its own Harness; statics
    /// are shared beyond it, which is why the cheat test puts back quitRequested and the frame
    /// rate.
    /// </summary>
    readonly Harness game = new Harness();
    static FightInventory Inventory => FightInventory.Instance;
    static CharacterInfo P1 => UFE.GetPlayer1();
    static CharacterInfo P2 => UFE.GetPlayer2();
    /// <summary>
    /// Any player number other than 1 gives the second fighter's stats; it is read through UFE on
    /// each call, so it follows the fighters of the fight now loaded.
    /// </summary>
    static FighterCardStats Stats(int player) => (player == 1 ? UFE.GetPlayer1ControlsScript() : UFE.GetPlayer2ControlsScript()).GetComponent<FighterCardStats>();

    /// <summary>Kai's slots: Damage and Health passive, Strike and Heal spells, unless the test sets others.</summary>
    static void Equipped(SaveCell cell)
    {
        // Slot arrays hold card ids, with -1 for an empty slot; playerAbilities lists the passive
        // attack slots first, then the defence slots, as the start test checks.
        cell.playerCards.AddRange(new[] { 0, 15, 30, 55 });
        cell.charactersPassiveAttackCards["KAI"] = new[] { 0, -1 };
        cell.charactersPassiveDefenseCards["KAI"] = new[] { 15, -1 };
        cell.charactersActiveAttackCards["KAI"] = new[] { 30 };
        cell.charactersActiveDefenseCards["KAI"] = new[] { 55 };
    }

    /// <summary>From the menu to the presentation, through the map's fight button.</summary>
    string ToPresentation(Action<SaveCell> setup, string map = "Easy")
    {
        game.StartWith("Main", setup);
        // The clicks must come in this order, with the waits between: the map, then the difficulty
        // list, then the map named by map, and only then fight; the text of the last screen is
        // returned.
        return game.Do("click map", "wait 1", "click difficulties", "wait 1", "click " + map, "click fight");
    }

    string ToFight(Action<SaveCell> setup, Action beforeFight = null, string map = "Easy")
    {
        ToPresentation(setup, map);
        // Runs once the presentation has loaded and before the wait that brings up the fight, so
        // changes such as Enemy's apply to the fight.
        beforeFight?.Invoke();
        string screen = game.Do("wait 4");
        // No crits or dodges unless a test asks for them.
        Stats(1).criticalChance = Stats(2).criticalChance = -1;
        // Set after the wait so they land on the fighters of the loaded fight; the crit test
        // raises them to 100 where it needs them.
        Stats(1).dodge = Stats(2).dodge = -1;
        return screen;
    }

    /// <summary>The enemy's spells, and no stat cards, in place of the random ones.</summary>
    static void Enemy(params string[] spells)
    {
        Inventory.enemySpells = spells.Select(Harness.Card).ToList();
        // With no abilities the enemy has no passive bonus, so hits by either side stay at their
        // base values.
        Inventory.enemyAbilities.Clear();
    }

    static string Win(Harness game)
    {
        // With one life point left, any landing hit from player one ends the fight as a win.
        P2.currentLifePoints = 1;
        return game.Do("press 1 Button1");
    }

    [Fact]
    public void StartFightFillsTheInventoryAndLoadsThePresentation()
    {
        // A restored Easy map at its fourth battle: the fight starts only from the shown map, at that stage.
        game.StartWith("Main", cell => { Equipped(cell); cell.difficultyIsGenerated[0] = true; cell.idBattle = 3; cell.enemyesFighters[0, 3] = 5; cell.locationsId[0, 3] = 2; });
        // Before a difficulty is chosen there is no fight button, so the fight can't start from
        // the bare map.
        Assert.Contains("nothing clickable named fight", game.Do("click map", "wait 1", "click fight"));
        string screen = game.Do("click difficulties", "wait 1", "click Easy", "click fight");
        Assert.Contains("[scenes] Presentation", screen);
        // Worked from Equipped: attack slots {0, -1} then defence slots {15, -1} give Damage,
        // null, Health, null; spells keep the attack then defence order.
        Assert.Equal(new[] { "CARD_DAMAGE_Common", null, "CARD_HEALTH_Common", null }, Inventory.playerAbilities.Select(c => c?.name));
        Assert.Equal(new[] { "CARD_STRIKE_Common", "CARD_HEAL_Common" }, Inventory.playerSpells.Select(c => c.name));
        // On Easy the enemy gets four passive Common cards and two active ones, which aren't
        // fixed, so only their count and kind are checked.
        Assert.Equal(4, Inventory.enemyAbilities.Count);
        Assert.All(Inventory.enemyAbilities, c => { Assert.Equal(CardInfo.UsingType.Passive, c.usingType); Assert.Equal(CardInfo.Level.Common, c.level); });
        Assert.Equal(2, Inventory.enemySpells.Count);
        Assert.All(Inventory.enemySpells, c => Assert.Equal(CardInfo.UsingType.Active, c.usingType));
        // Matches enemyesFighters[0, 3] = 5 from the save.
        Assert.Same(Inventory.fighterManagers[5], Inventory.enemy);
        Assert.Equal("KAI", Inventory.player.nameModel);
        Assert.Equal("theme2", Scenes.assets.globalInfo.stages[0].music.name);
        Assert.Same(Inventory.enemy.character, Scenes.assets.globalInfo.p2CharStorage);
    }

    [Fact]
    public void FighterWithEmptySlotsStillFights()
    {
        ToFight(cell => { });
        // With no cards owned every slot is null, the first spell button is hidden and Kai keeps
        // the base 1000 life.
        Assert.All(Inventory.playerAbilities.Concat(Inventory.playerSpells), Assert.Null);
        Assert.False(Harness.Named("spell1").activeSelf);
        Assert.Equal(1000, P1.lifePoints);
        Assert.True(UFE.gameRunning);
    }

    [Fact]
    public void PresentationPosesBothFightersThenLoadsTheFight()
    {
        string screen = ToPresentation(cell => { });
        CharactersPresent present = Harness.Find<CharactersPresent>();
        Assert.Contains("Canvas/playerName: Kai", screen);
        Assert.Contains("Canvas/playerClass: Assasin", screen);
        Assert.Contains("Canvas/enemyName: " + Inventory.enemy.character.characterName, screen);
        Assert.Equal(present.classColor[(int)Inventory.enemy.fighterClass], present.enemyClass.color);
        Assert.Equal(present.classColor[0], present.playerGradient.EndColor);
        GameObject posed = present.playerPos.GetChild(0).gameObject;
        Assert.False(posed.GetComponent<WeaponActivator>().rightWeapon.activeSelf);
        Assert.Null(posed.GetComponent<HitBoxesScript>());
        Assert.Same(present.poseAnim, posed.GetComponent<Animator>().runtimeAnimatorController);
        Assert.Contains("[scenes] Presentation", game.Do("wait 2"));
        Assert.True(present.playerPos.position.x > -6);
        Assert.Contains("Fight", game.Do("wait 1.5"));
    }

    [Fact]
    public void StatCardsAndSpellsChangeTheFightUntilALifeRunsOut()
    {
        string screen = ToFight(Equipped);
        // The Health card raises both maximum and current life from 1000 to 1100; the Damage card
        // gives a damage stat of 10.
        Assert.Equal(1100, P1.lifePoints);
        Assert.Equal(1100, P1.currentLifePoints, 0);
        Assert.Contains("[spell] spell1 dimmed", screen);
        Assert.Equal(10, Stats(1).damage);

        game.Do("press 1 Button1");
        // Button1 lands 65 base plus the card's 10, so 75; the attacker's gauge grows by damage /
        // 20, 3.75 here.
        Assert.Equal(1000 - 75, P2.currentLifePoints, 0);
        Assert.Equal(75 / 20f, P1.currentGaugePoints, 3);

        // With 3.75 gauge Strike can't be cast, so the enemy stays at 925; once the gauge is
        // filled the spell shows ready after a short wait.
        game.Do("press 1 Button5");
        Assert.Equal(925, P2.currentLifePoints, 0);
        P1.currentGaugePoints = 100;
        screen = game.Do("wait 0.1");
        Assert.Contains("[spell] spell1 ready", screen);
        screen = game.Do("press 1 Button5");
        Assert.Contains("alert: Strike (Kai)", screen);
        // Strike takes 90 off: 925 - 90 = 835.
        Assert.Equal(925 - 90, P2.currentLifePoints, 0);
        P1.currentLifePoints = 500;
        game.Do("press 1 Button6");
        // Heal adds 100: 500 becomes 600.
        Assert.Equal(600, P1.currentLifePoints, 0);

        P2.currentLifePoints = 50;
        // A hit taking the enemy below zero ends the fight: the win flag is set, the loser is dead
        // and the winner's hit boxes stop colliding.
        screen = game.Do("press 1 Button2");
        Assert.True(Harness.Find<FightManager>().winFight);
        Assert.True(UFE.GetPlayer2ControlsScript().isDead);
        Assert.All(UFE.GetPlayer1ControlsScript().GetComponent<HitBoxesScript>().hitBoxes, h => Assert.Equal(CollisionType.noCollider, h.collisionType));
        Assert.Contains("afterFight/roundInfo: Victory", screen);
    }

    [Fact]
    public void EachSpellDoesItsCardsEffect()
    {
        // Thorns and Shield on Kai, Vampiric and Block on the enemy.
        ToFight(cell =>
        {
            cell.charactersActiveAttackCards["KAI"] = new[] { 70 };
            cell.charactersActiveDefenseCards["KAI"] = new[] { 65 };
        }, () => Enemy("CARD_VAMPIRIC_Common", "CARD_BLOCK_Common"));
        P1.currentGaugePoints = P2.currentGaugePoints = 100;
        // Both of Kai's spells are cast, and the short wait passes, before the enemy strikes.
        game.Do("press 1 Button5", "press 1 Button6", "wait 0.1");
        P2.currentLifePoints = 500;
        game.Do("press 2 Button1");
        // Thorns sends 10 back to the attacker for the hit while Shield takes the whole hit, so
        // Kai stays at 1000.
        Assert.Equal(500 - 10, P2.currentLifePoints, 0);
        Assert.Equal(1000, P1.currentLifePoints, 0);
        game.Do("press 2 Button1", "press 2 Button1");
        Assert.Null(UFE.GetPlayer1ControlsScript().GetComponent<ShieldCast>());
        // Three 65-point hits make 195, of which the shield absorbed 100 before it went, so Kai
        // loses 95; thorns has by now cost the enemy 30, leaving 470.
        Assert.Equal(1000 - (3 * 65 - 100), P1.currentLifePoints, 0);

        float before = P1.currentLifePoints;
        string screen = game.Do("press 2 Button5");
        Assert.Contains("alert: Vampiric", screen);
        Assert.Equal(before - 60, P1.currentLifePoints, 0);
        // The drain moves 60 from Kai to the enemy, and thorns takes 10 off the enemy again: 470 -
        // 10 + 60 = 520; the VampiricCast is gone within two seconds.
        Assert.Equal(470 - 10 + 60, P2.currentLifePoints, 0);
        Assert.NotNull(Harness.Find<VampiricCast>());
        game.Do("wait 2");
        Assert.Null(Harness.Find<VampiricCast>());

        P2.currentGaugePoints = 100;
        game.Do("press 2 Button6", "wait 0.5");
        Assert.NotNull(Harness.Find<BlockEffect>());
        before = P2.currentLifePoints;
        game.Do("press 1 Button1");
        // While the block effect lasts a hit leaves the enemy's life as it was; three seconds
        // later both block components are gone and hits land again.
        Assert.Equal(before, P2.currentLifePoints, 0);
        game.Do("wait 3");
        Assert.Null(Harness.Find<BlockEffect>());
        Assert.Null(Harness.Find<BlockCast>());
        game.Do("press 1 Button1");
        Assert.True(P2.currentLifePoints < before);
    }

    [Fact]
    public void SecondPlayersShieldAndBlockGoOnItsOwnFighter()
    {
        ToFight(cell => { }, () => Enemy("CARD_SHIELD_Common", "CARD_BLOCK_Common"));
        P2.currentGaugePoints = 100;
        game.Do("press 2 Button5", "press 2 Button6");
        // Casts by player two must add ShieldCast and BlockCast to the second fighter, leaving
        // player one without them.
        Assert.NotNull(UFE.GetPlayer2ControlsScript().GetComponent<ShieldCast>());
        Assert.NotNull(UFE.GetPlayer2ControlsScript().GetComponent<BlockCast>());
        Assert.Null(UFE.GetPlayer1ControlsScript().GetComponent<ShieldCast>());
        Assert.Null(UFE.GetPlayer1ControlsScript().GetComponent<BlockCast>());
    }

    [Fact]
    public void RegenHealsForItsTimeAndAttackSpellsDealTheirValue()
    {
        ToFight(cell =>
        {
            cell.charactersActiveAttackCards["KAI"] = new[] { 45 };
            cell.charactersActiveDefenseCards["KAI"] = new[] { 60 };
        }, () => Enemy("CARD_BOLT_Common", "CARD_WEAPONSTRIKE_Common"));
        P1.currentGaugePoints = P2.currentGaugePoints = 100;
        game.Do("press 1 Button5");
        // Kai's attack spell (card 45) deals 120; the enemy's two attack spells then deal 100 and
        // 110, leaving Kai at 790.
        Assert.Equal(1000 - 120, P2.currentLifePoints, 0);
        game.Do("press 2 Button5", "press 2 Button6");
        Assert.Equal(1000 - 100 - 110, P1.currentLifePoints, 0);

        P1.currentGaugePoints = 100;
        game.Do("press 1 Button6", "wait 2");
        Assert.NotNull(UFE.GetPlayer1ControlsScript().GetComponent<RegenCast>());
        // Two seconds into the regen Kai has gained between 20 and 26 over 790; the RegenCast is
        // gone four seconds later.
        Assert.InRange(P1.currentLifePoints, 790 + 20, 790 + 26);
        game.Do("wait 4");
        Assert.Null(UFE.GetPlayer1ControlsScript().GetComponent<RegenCast>());
    }

    [Fact]
    public void SpellWithoutGaugeDoesNothing()
    {
        ToFight(Equipped);
        // 29 gauge is too little for either spell, so neither cast happens and the gauge is not
        // spent.
        P1.currentGaugePoints = 29;
        string screen = game.Do("press 1 Button5", "press 1 Button6");
        Assert.DoesNotContain("alert:", screen);
        Assert.Equal(1000, P2.currentLifePoints);
        Assert.Equal(29, P1.currentGaugePoints);
        Assert.Contains("[spell] spell2 dimmed", screen);
    }

    [Fact]
    public void WinPaysAndTheNextBattleFollows()
    {
        ToFight(cell => { });
        // Read before the win, since the next battle's enemy comes from slot [0, 1] of the save.
        int next = Harness.Cell.enemyesFighters[0, 1];
        string screen = Win(game);
        // A normal win on Easy pays 100 and moves to battle 1 of 10, saved to disk as LoadData
        // shows.
        Assert.Contains("afterFight/reward: Reward 100", screen);
        Assert.Contains("afterFight/battle: Level 1/10", screen);
        Assert.Contains("ads: show 'battle' asked", screen);
        SaveManager.Instance.LoadData();
        Assert.Equal(100, Harness.Cell.money);
        Assert.Equal(1, Harness.Cell.idBattle);

        screen = game.Do("click nextStage", "wait 0.1");
        Assert.Contains("[scenes] Presentation", screen);
        // No static delegate on UFE may still point at a Unity object that has been destroyed
        // (such an object tests false), so handlers from the last fight must be gone.
        Assert.DoesNotContain(typeof(UFE).GetFields(BindingFlags.NonPublic | BindingFlags.Static).Select(f => f.GetValue(null)).OfType<Delegate>()
            .SelectMany(d => d.GetInvocationList()), h => h.Target is UnityEngine.Object o && !o);
        Assert.Same(Inventory.fighterManagers[next], Inventory.enemy);
        Assert.Contains("Canvas/enemyName: " + Inventory.enemy.character.characterName, screen);
    }

    [Fact]
    public void BossWinGivesACardAndTheLastBattlePassesTheCampaign()
    {
        // idBattle 9 is the last of ten battles, and enemy type 2 makes it the boss, as the next
        // line checks.
        ToFight(cell => { cell.idBattle = 9; cell.difficultyIsGenerated[0] = true; cell.enemyesType[0, 9] = 2; cell.enemyesFighters[0, 9] = 4; });
        Assert.Equal(MapLocationInfo.EnemyType.Boss, Inventory.enemyType);
        string screen = Win(game);
        // A boss win pays 150 and gives one of the boss's passive cards; the last battle marks
        // Easy done, opens difficulty 1, resets the battle to 0 and hides nextStage.
        Assert.Contains("afterFight/reward: Reward 150", screen);
        Assert.Contains("afterFight/battle: Campaign passed", screen);
        Assert.Contains("analytics: Reward Card For Defeated Boss", screen);
        SaveCell cell = Harness.Cell;
        Assert.Single(cell.playerCards);
        Assert.Contains(Inventory.cards[cell.playerCards[0]], Inventory.enemyAbilities);
        Assert.True(cell.endDifficulty[0]);
        Assert.Equal(1, cell.activeDifficulty);
        Assert.Equal(0, cell.idBattle);
        Assert.False(Harness.Named("nextStage").activeSelf);
        Assert.Contains("[scenes] Main", game.Do("click toMainMenu", "wait 0.1"));
    }

    [Fact]
    public void LossesSpendLivesThenTheExtraLifeOfferRunsOut()
    {
        // One life left: the first loss spends it and pays 25.
        ToFight(cell => cell.difficultyLivesCurrent[0] = 1);
        P1.currentLifePoints = 1;
        string screen = game.Do("press 2 Button1");
        Assert.Contains("afterFight/roundInfo: Defeat", screen);
        Assert.Contains("afterFight/lives: Lives 0", screen);
        Assert.Contains("afterFight/reward: Reward 25", screen);
        // With lives at 0, nextStage still replays the battle.
        Assert.Contains("[scenes] Presentation", game.Do("click nextStage", "wait 0.1"));

        game.Do("wait 4");
        Stats(2).dodge = -1;
        P1.currentLifePoints = 1;
        screen = game.Do("press 2 Button1", "wait 0.1");
        // A loss with no lives left offers an extra life and sets the count to -1.
        Assert.Contains("extraLife/offer", screen);
        Assert.Equal(-1, Harness.Cell.difficultyLivesCurrent[0]);
        game.Do("wait 5");
        // Five seconds into the offer the timer bar is between 200 and 400 wide; six more end the
        // offer in the main menu, with lives reset to 3 and both 25 rewards kept.
        Assert.InRange(((RectTransform)Harness.Named("timerBar").transform).sizeDelta.x, 200, 400);
        screen = game.Do("wait 6");
        Assert.Contains("[scenes] Main", screen);
        SaveManager.Instance.LoadData();
        Assert.Equal(3, Harness.Cell.difficultyLivesCurrent[0]);
        Assert.Equal(50, Harness.Cell.money);
    }

    [Fact]
    public void ExtraLifeReplaysTheFight()
    {
        // Lives at 0, so the loss at battle 1 offers an extra life.
        ToFight(cell => { cell.difficultyLivesCurrent[0] = 0; cell.idBattle = 1; });
        P1.currentLifePoints = 1;
        game.Do("press 2 Button1", "wait 0.1");
        string screen = game.Do("click extraLife");
        Assert.Contains("analytics: GET EXTRA LIFE", screen);
        Assert.Contains("[scenes] Presentation", screen);
        // The extra life replays the same battle: idBattle stays 1 and the arena is the one saved
        // for [0, 1]; winning it moves on to level 2 of 10.
        Assert.Equal(1, Harness.Cell.idBattle);
        Assert.Contains("[scenes] " + Harness.Cell.arenas[Harness.Cell.locationsId[0, 1]] + ", Fight", game.Do("wait 4"));
        Stats(2).dodge = -1;
        Assert.Contains("afterFight/battle: Level 2/10", Win(game));
    }

    [Fact]
    public void MenuCheatsSyncAndChangeWhatTheyName()
    {
        game.Start("Main");
        string screen = game.Do("click cheats", "click trainingMode");
        Assert.True(Scenes.assets.globalInfo.debugOptions.trainingMode);
        Assert.Contains("cheatsPanel/trainingMode[on]", screen);
        Scenes.assets.globalInfo.p2CPUControl = true;
        // The cheats panel shows a value set elsewhere, p2CPUControl here, after a short wait.
        Assert.Contains("cheatsPanel/cpuControl[on]", game.Do("wait 0.1"));

        game.Do("type frameRate 30");
        Assert.Equal(30, Inventory.frameRate);
        Assert.Equal(30, Application.targetFrameRate);
        // A frame rate that isn't a number keeps the old value, and the field shows 30 again.
        screen = game.Do("type frameRate fast");
        Assert.Equal(30, Inventory.frameRate);
        Assert.Contains("frameRate=30", screen);

        game.Do("click addMoney");
        SaveManager.Instance.LoadData();
        // addMoney gives 2000 to an empty save.
        Assert.Equal(2000, Harness.Cell.money);
        game.Do("click openAllDifficulty", "wait 0.1");
        Assert.All(Harness.Cell.endDifficulty, Assert.True);
        Assert.True(Harness.Find<MainManager>().difficultyMaps[4].diffInfo.isOpen);
        game.Do("click cheats", "click resetData");
        // resetData deletes the save file and asks the app to quit; both statics are put back
        // since they outlive this test.
        Assert.False(File.Exists(Path.Combine(game.save, "campain.sav")));
        Assert.True(Application.quitRequested);
        Application.quitRequested = false;
        Inventory.frameRate = 60;
    }

    [Fact]
    public void FightCheatsChangeLifeAndGauge()
    {
        ToFight(cell => { });
        P1.currentLifePoints = 950;
        game.Do("click cheats", "click addHealth", "click addGauge", "click addGaugeEnemy");
        // addHealth fills life to 1000 from 950; both gauge cheats fill to 100.
        Assert.Equal(1000, P1.currentLifePoints);
        Assert.Equal(100, P1.currentGaugePoints);
        Assert.Equal(100, P2.currentGaugePoints);
        P2.currentLifePoints = 150;
        game.Do("click reduceHealth");
        // reduceHealth brings 150 down to about 50, and a second click leaves it there.
        Assert.InRange(P2.currentLifePoints, 50, 51);
        game.Do("click reduceHealth");
        Assert.InRange(P2.currentLifePoints, 50, 51);
        // Two clicks bring training mode back to off.
        Assert.Contains("cheatsPanel/trainingMode[off]", game.Do("click trainingMode", "click trainingMode"));
    }

    [Fact]
    public void CritRaisesTheHitAndDodgeMakesItMiss()
    {
        ToFight(Equipped, () => Inventory.enemyAbilities.Clear());
        // Certain crit: the card's 10 is raised by half, so the punch deals 65 + 15 = 80, and a
        // blocked one a third of that.
        Stats(1).criticalChance = 100;
        string screen = game.Do("press 1 Button1");
        Assert.Contains("alert: Double damage (Kai)", screen);
        Hit punch = P1.moves[0].attackMoves[0].hits[0];
        Assert.Equal(65 + 10 * 1.5f, punch.damageOnHit);
        Assert.Equal(punch.damageOnHit / 3, punch.damageOnBlock);
        Assert.Equal(1000 - 80, P2.currentLifePoints, 0);
        // The gauge grows by damage / 20 for the attacker and by damage / 10 for the one hit: 4
        // and 8.
        Assert.Equal(80 / 20f, P1.currentGaugePoints, 3);
        Assert.Equal(80 / 10f, P2.currentGaugePoints, 3);

        Stats(1).dodge = 100;
        float life = P1.currentLifePoints;
        // Certain dodge: the enemy's 80-point hit misses; once dodge is off again the same hit
        // lands.
        screen = game.Do("press 2 Button2");
        Assert.Contains("alert: Miss", screen);
        Assert.Equal(life, P1.currentLifePoints, 1);
        Stats(1).dodge = -1;
        game.Do("press 2 Button2");
        Assert.Equal(life - 80, P1.currentLifePoints, 0);

        // A round's end switches the hit boxes off; the next round's first move brings them back.
        Stats(1).isRoundPlaying = false;
        game.Do("wait 0.1");
        UFE.FireRoundBegins(2);
        game.Do("press 2 Button2");
        Assert.True(UFE.GetPlayer1ControlsScript().GetComponent<HitBoxesScript>().enabled);
    }

    [Fact]
    public void RewardGrowsWithDifficultyAndEnemyAndLivesResetAfterTheLast()
    {
        // Hard is difficulty 2 and its battle 4 holds a semi-boss with Heroic cards; with lives at
        // -1 no extra life is offered.
        ToFight(cell => { cell.activeDifficulty = 2; cell.idBattle = 4; cell.difficultyLivesCurrent[2] = -1; }, null, "Hard");
        Assert.Equal(MapLocationInfo.EnemyType.SemiBoss, Inventory.enemyType);
        Assert.All(Inventory.enemyAbilities, c => Assert.Equal(CardInfo.Level.Heroic, c.level));
        P1.currentLifePoints = 1;
        string screen = game.Do("press 2 Button1");
        // A loss pays 25 plus two raises of 12, so 49; with no offer the run ends, the battle
        // resets to 0 and lives go back to 3.
        Assert.Contains("afterFight/reward: Reward " + (25 + 12 + 12), screen);
        Assert.DoesNotContain("extraLife/offer", screen);
        Assert.False(Harness.Named("nextStage").activeSelf);
        Assert.Equal(0, Harness.Cell.idBattle);
        Assert.Equal(3, Harness.Cell.difficultyLivesCurrent[2]);

        // A second run in the same test, from the menu with a fresh setup.
        ToFight(cell => { cell.activeDifficulty = 2; cell.idBattle = 4; }, null, "Hard");
        screen = Win(game);
        // A win pays 100 + 50 + 25 = 175, and the reward card takes the difficulty's Heroic level.
        Assert.Contains("afterFight/reward: Reward " + (100 + 50 + 25), screen);
        Assert.Contains("afterFight/battle: Level 5/10", screen);
        Assert.Equal(CardInfo.Level.Heroic, Inventory.cards[Harness.Cell.playerCards[0]].level);
    }

    [Fact]
    public void EnemyCardsTakeTheDifficultysLevelRaisedByTheEnemyType()
    {
        game.Start("Main");
        Inventory.enemy = Scenes.assets.fighters[3];
        // Difficulty 1 with a normal enemy gives Uncommon cards, with two attack then two defence
        // abilities.
        Inventory.GenerateEnemeysCards(MapLocationInfo.EnemyType.Normal, 1);
        Assert.All(Inventory.enemyAbilities.Concat(Inventory.enemySpells), c => Assert.Equal(CardInfo.Level.Uncommon, c.level));
        Assert.Equal(new[] { CardInfo.AbilityType.Attack, CardInfo.AbilityType.Attack, CardInfo.AbilityType.Defense, CardInfo.AbilityType.Defense },
            Inventory.enemyAbilities.Select(c => c.abilityType));
        // A boss at difficulty 3 raises the level to Epic and gets six cards, each spell carrying
        // its move.
        Inventory.GenerateEnemeysCards(MapLocationInfo.EnemyType.Boss, 3);
        Assert.Equal(6, Inventory.enemyAbilities.Count + Inventory.enemySpells.Count);
        Assert.All(Inventory.enemyAbilities.Concat(Inventory.enemySpells), c => Assert.Equal(CardInfo.Level.Epic, c.level));
        Assert.All(Inventory.enemySpells, c => Assert.NotNull(c.moveActiveCard));
        // GetCardId returns the card's index in cards.
        Assert.Equal(Array.IndexOf(Inventory.cards, Inventory.enemySpells[0]), Inventory.GetCardId(Inventory.enemySpells[0]));
    }

    [Fact]
    public void PausePanelAsksForThePauseAdOnce()
    {
        ToFight(cell => { });
        // The pause ad is asked for on the first pause only; resuming and pausing again asks
        // nothing.
        Assert.Contains("ads: show 'pause' asked", game.Do("click pause"));
        Assert.DoesNotContain("ads:", game.Do("click resume", "click pause"));
    }
}
