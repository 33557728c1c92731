/*
 * Checks, through the test Harness, the rules that the game's scenes depend on. A save cell edited
 * before startup must come back intact and be read into menu state and fighters' cards. The
 * localization singleton must read texts from the language file and fall back to the key. The
 * generated Hell map must keep its normal stages off the throne and off the previous stage's type.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BraroLia.Localization;
using Xunit;

/// <summary>The save, the texts and the map's stages, which every scene rests on.</summary>
public class RuleTests
{
    /// <summary>
    /// xUnit builds a new class instance for each Fact, so each test gets its own Harness.
    /// </summary>
    readonly Harness game = new Harness();

    [Fact]
    public void SaveComesBackWholeAfterARestart()
    {
        // StartWith lets the lambda edit the save cell before the scene loads, so the asserts
        // below show what the game kept from it.
        game.StartWith("Main", cell =>
        {
            cell.locationsId[3, 7] = 6;
            cell.enemyesFighters[4, 9] = 10;
            cell.charactersActiveCombineCards["NIKA"] = new[] { -1, 79 };
            cell.selectedCharacter = 2;
            cell.languageSelected = true;
        });
        SaveCell saved = Harness.Cell;
        Assert.Equal(6, saved.locationsId[3, 7]);
        Assert.Equal(10, saved.enemyesFighters[4, 9]);
        Assert.Equal(new[] { -1, 79 }, saved.charactersActiveCombineCards["NIKA"]);
        Assert.True(saved.languageSelected);
        // The saved selectedCharacter of 2 must reach the menu as its selected character id.
        Assert.Equal(2, Harness.Find<MenuManager>().selectedCharacterId);
        // Assert.Same requires the combine card slot to hold the very CARD_BLOCK_Epic asset, not
        // an equal copy.
        Assert.Same(Harness.Card("CARD_BLOCK_Epic"), Scenes.assets.fighters[10].activeCards.combineCards[1]);
        Assert.True(File.Exists(Path.Combine(game.save, "campain.sav")));
    }

    [Fact]
    public void TextsComeFromTheLanguageFileAndAMissingKeyShowsItself()
    {
        game.Start("Logo");
        LANRIDORLocalization texts = LANRIDORLocalization.Instance;
        Assert.Equal(new List<string> { "English" }, texts.languages);
        // The second argument picks a language index, and 0 is the only entry in the list, so the
        // one-argument call must give the same text.
        Assert.Equal("Selected", texts.GetText("SELECTED", 0));
        Assert.Equal(texts.GetText("KAI"), texts.GetText("KAI", 0));
        Assert.Equal("Adds %value% life.", texts.GetText("CARD_HEALTHINFO"));
        // A missing key is returned unchanged instead of coming back empty or throwing.
        Assert.Equal("NO_SUCH_TEXT", texts.GetText("NO_SUCH_TEXT"));
    }

    [Fact]
    public void NormalStagesAvoidTheThroneAndTheirNeighboursLocation()
    {
        game.Start("Main");
        // Opening the map, then the difficulty list, then Hell generates that difficulty's map,
        // which is read back below as difficultyMaps[4].
        game.Do("click map", "wait 1", "click difficulties", "wait 1", "click Hell", "wait 1");
        MapManager map = Harness.Find<MainManager>().difficultyMaps[4];
        // Starting at 1 gives every checked stage a predecessor at i - 1, and only stages whose
        // enemy type is Normal are checked.
        for (int i = 1; i < 10; i++)
        {
            if (map.locations[i].enemyType != MapLocationInfo.EnemyType.Normal) continue;
            Assert.NotEqual(MapLocationInfo.LocationType.Throne, map.locations[i].locationType);
            Assert.NotEqual(map.locations[i - 1].locationType, map.locations[i].locationType);
        }
        // Each stage's icon sprite must be named after its location type, so the icons follow the
        // generated types.
        Assert.Equal(map.locations.Select(l => l.iconLocation.sprite.name), map.locations.Select(l => l.locationType.ToString()));
        // Only the visited difficulty is marked as generated, and index 0 stays false.
        Assert.True(Harness.Cell.difficultyIsGenerated[4]);
        Assert.False(Harness.Cell.difficultyIsGenerated[0]);
    }
}
