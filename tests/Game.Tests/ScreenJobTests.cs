/*
 * Drives the Logo, TestAds, Main and Benchmark scenes through the Harness, reading the text
 * returned by Start and Do as a screen log in which each scene load appears as "[scenes] Name".
 * The logo tests check which scene follows for each save state, and how Skip shortens the wait.
 * The remaining tests check that the event bus calls a listener only while it is added. They also
 * check effects that change frame by frame: the fade, the money background, the locked notice, the
 * title gradient, the fight controller's clamping and the benchmark's spawns.
 */
using System.Linq;
using BraroLia;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The jobs of the logo, the ads, the event bus, the small effects and the text benchmark.</summary>
public class ScreenJobTests
{
    /// <summary>
    /// xUnit makes a new instance for each Fact, so every test starts with its own Harness.
    /// </summary>
    readonly Harness game = new Harness();

    [Fact]
    public void LogoFadesAndLoadsTheSceneTheSaveChooses()
    {
        game.Start("Logo");
        // The waits add up: at 5 seconds only the Logo load has appeared, and by 11 seconds a save
        // with no language chosen has moved on to Language.
        Assert.Contains("[scenes] Logo", game.Do("wait 5"));
        Assert.Contains("[scenes] Language", game.Do("wait 6"));

        game.StartWith("Logo", cell => cell.languageSelected = true);
        // With a language chosen but no first character, the same 11 seconds lead to
        // FirstCharacter, and with both set they lead to Main.
        Assert.Contains("[scenes] FirstCharacter", game.Do("wait 11"));

        game.StartWith("Logo", cell => { cell.languageSelected = true; cell.firstCharacterIsSelected = true; });
        Assert.Contains("[scenes] Main", game.Do("wait 11"));
    }

    [Fact]
    public void SkipAtOnceFadesOutAndLoadsSooner()
    {
        game.Start("Logo");
        AudioSource music = Harness.Find<AudioSource>();
        // Skip turns off the music at once, and Language then arrives within 4 seconds instead of
        // 11.
        game.Do("click skip");
        Assert.False(music.enabled);
        Assert.Contains("[scenes] Language", game.Do("wait 4"));

        // Skipped once the logo is in, the fade out keeps Skip's speed.
        game.Start("Logo");
        game.Do("wait 2", "click skip");
        // When Skip is clicked at 2 seconds, Language loads within one further second.
        Assert.Contains("[scenes] Language", game.Do("wait 1"));
    }

    [Fact]
    public void TestAdsReportsNoAdDataAndTheBookReadFromItsFile()
    {
        // Start returns the first screen's text, which must show both notices, the listed entries,
        // and no leftover loadingText.
        string screen = game.Start("TestAds");
        Assert.Contains("Не загружены данные по Crosspromo и Youtube", screen);
        Assert.Contains("Облако недоступно", screen);
        Assert.Contains("0 - Kai (24) <color=red>1000</color>", screen);
        Assert.Contains("2 - Odin (-1)", screen);
        Assert.DoesNotContain("loadingText", screen);
        // The reward click must report charText as Reward, and restart must go back to Logo.
        Assert.Contains("charText: Reward", game.Do("click reward"));
        Assert.Contains("[scenes] Logo", game.Do("click restart"));
    }

    [Fact]
    public void EventBusCallsListenersUntilRemoved()
    {
        int heard = 0;
        UnityEngine.Events.UnityAction listener = () => heard++;
        LANRIDOREventManager.AddEventListener(LANRIDOREvent.BUY, listener);
        LANRIDOREventManager.TriggerEvent(LANRIDOREvent.BUY);
        LANRIDOREventManager.TriggerEvent(LANRIDOREvent.NO_MONEY);
        LANRIDOREventManager.RemoveEventListener(LANRIDOREvent.BUY, listener);
        LANRIDOREventManager.TriggerEvent(LANRIDOREvent.BUY);
        LANRIDOREventManager.RemoveEventListener("no such event", listener);
        LANRIDOREventManager.TriggerEvent("no such event");
        // The count ends at 1 because BUY is heard once before removal, NO_MONEY has no listener,
        // and removing or triggering an unknown event changes nothing.
        Assert.Equal(1, heard);
    }

    [Fact]
    public void FadingAutoFadeAndTextBackgroundChangeFrameByFrame()
    {
        game.Start("Main");
        Fading fading = Harness.Find<Fading>();
        WidthImageAtText money = Harness.Find<WidthImageAtText>();
        game.Do("wait 2");
        // After 2 seconds the fade is fully clear, and half a second after FadeOut its alpha must
        // sit between 0.35 and 0.45.
        Assert.Equal(0, fading.alpha);
        fading.FadeOut();
        game.Do("wait 0.5");
        Assert.InRange(fading.alpha, 0.35f, 0.45f);

        money.t.text = "12345";
        game.Do("wait 0.1");
        // Within 0.1 seconds the background is resized to the text's preferred size plus 20 in
        // width and 10 in height.
        Assert.Equal(new Vector2(money.t.preferredWidth + 20, money.t.preferredHeight + 10), ((RectTransform)money.bg.transform).sizeDelta);

        // Clicking the locked Epic item shows the lockedEpic notice, which is fully opaque after 1
        // second and hides itself within 2 more.
        game.Do("click shop", "wait 1", "click Epic");
        AutoFade notice = Harness.Named("lockedEpic").GetComponent<AutoFade>();
        Assert.True(notice.gameObject.activeSelf);
        game.Do("wait 1");
        Assert.Equal(1, notice.texts[0].color.a);
        game.Do("wait 2");
        Assert.False(notice.gameObject.activeSelf);

    }

    [Fact]
    public void GradientFlagsSoundAndFightControllerDoWhatTheirCodeSays()
    {
        game.Start("Main");
        gradientVs title = Harness.Find<gradientVs>();
        game.Do("wait 3");
        // After 3 seconds the gradient's top left corner is no longer white, and the face
        // texture's vertical scale stays at 1 or below.
        Assert.NotEqual(Color.white, title.gradient.topLeft);
        Assert.True(title.mat.GetTextureScale("_FaceTex").y <= 1);
        GameObject languages = Harness.Named("languagesPanel");
        Assert.False(languages.activeSelf);
        languages.SetActive(true);
        // The languages panel starts hidden, and once it is activated AllFlags must hold two
        // flags.
        Assert.Equal(2, languages.GetComponent<AllFlags>().flags.Length);
        Harness.Find<AudioManager>().PlaySoundeffect(2);
        Assert.Contains("sound: effect2 on AudioManager", Program.Screen());

        GameObject fighter = Object.Instantiate(Scenes.assets.fighters[0].character.characterPrefab);
        PlayerFightController controller = fighter.GetComponent<PlayerFightController>();
        // Life and gauge are set above their limits, and within 0.1 seconds the controller must
        // clamp them to lifePoints and maxGaugePoints.
        controller.character.currentLifePoints = 5000;
        controller.character.currentGaugePoints = 500;
        game.Do("wait 0.1");
        Assert.Equal(controller.character.lifePoints, controller.character.currentLifePoints);
        Assert.Equal(controller.character.maxGaugePoints, controller.character.currentGaugePoints);
    }

    [Fact]
    public void BenchmarkSpawnsTextMeshProOrTextMeshBySpawnType()
    {
        game.Start("Benchmark");
        TextMeshPro[] texts = Engine.AllObjects.Select(g => g.GetComponent<TextMeshPro>()).Where(t => t != null).ToArray();
        // Benchmark must spawn 12 TextMeshPro objects that all show "@", while BenchmarkTextMesh
        // spawns 12 TextMesh objects whose renderer shares the font's material.
        Assert.Equal(12, texts.Length);
        Assert.All(texts, t => Assert.Equal("@", t.text));

        game.Start("BenchmarkTextMesh");
        TextMesh[] meshes = Engine.AllObjects.Select(g => g.GetComponent<TextMesh>()).Where(t => t != null).ToArray();
        Assert.Equal(12, meshes.Length);
        Assert.All(meshes, m => Assert.Same(m.font.material, m.GetComponent<Renderer>().sharedMaterial));
    }
}
