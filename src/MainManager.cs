/*
 * Acts as the hub of the main scene: it holds the fighters, the difficulty maps, the arena data
 * and the fight settings, and it starts a fight. Awake has LocalizationUpdate refresh fighter and
 * card texts and values. Start shares the fighters with FightInventory, loads the menu scene
 * additively and opens each difficulty whose preceding level is completed. StartFight fills
 * FightInventory with the player's cards and the stage's enemy, sets the fight's characters and
 * music in GlobalInfo, then replaces the active scene with the fight scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement; // для сцен


public class MainManager : MonoBehaviour
{
    private static MainManager _instance;

    /// <summary>
    /// The instance is found lazily with FindObjectOfType on the first read while it is unset. It
    /// stays null if no MainManager exists, and the search then runs again on the next read.
    /// </summary>
    public static MainManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MainManager>();
                return _instance;
            }
            return _instance;
        }
    }

    // Main settings
    [Scene]
    public string menuScene;
    [Scene]
    public string fightScene;

    // Side many externed components, needs for GameManager like typical organization scripts
    [System.Serializable]
    public class ExternedComponents
    {
        [Header("Visualisation")]
        public Fading fading;
        public Camera mainCamera;
        public Transform cameraPoses;

        [Header("Other")]
        public UiManager uiManager;
        public MenuManager menuManager;
        public CardManager cardManager;
        public AudioManager audioManager;
        public LocalizationUpdate localizationUpdate;
    }

    [Space(20)]
    // Side many externed components, needs for GameManager like typical organization scripts
    public ExternedComponents extendedCompoments;

    // Side many structures with diff info needs explaining
    // Turtle structures
    [System.Serializable]
    public class FighterInfos
    {
        [Header("Main Info")]
        public FighterManager[] fightersManagers;

        [Header("Shop Info")]
        public List<GameObject> fighterModels;
        public Transform shopFighterPos;
        public bool[] boughtFighters;
        public Transform settingFighterPos;
    }

    public FighterInfos fighterInfos;

    public int money;
    /// <summary>
    /// Cast to int, a Difficulty indexes difficultyMaps, so the maps must be in this order, with
    /// Easy at 0 through Hell at 4.
    /// </summary>
    public enum Difficulty
    {
        Easy,
        Medium,
        Hard,
        Nightmare,
        Hell
    };
    public Difficulty difficulty;
    public MapManager[] difficultyMaps;
    /// <summary>
    /// In Start, entry i - 1 opens difficultyMaps[i], so this array needs at least one entry fewer
    /// than difficultyMaps; Start never changes the first map's isOpen.
    /// </summary>
    public bool[] comlitedLevels;

    [System.Serializable]
    public class FightingMain
    {
        public GlobalInfo glInfo;
        public bool[] defeatedFighters;
        public int lastOpponent;
    }
    public FightingMain fightingMain;

    // Fighter Else
    public DynamicShadowProjector.DrawTargetObject targetObject;

    // Levels
    [System.Serializable]
    public class LocationsInfo
    {
        [Header("Main Info")]
        public UnityEngine.Object[] arena;
        public string[] arenaNames;
        public AudioClip[] arenaThemes;
    }

    public LocationsInfo locationsInfo;

    /// <summary>
    /// Set by StartFight: the fighter picked in the menu and the enemy of the current stage.
    /// </summary>
    private FighterManager player;
    private FighterManager enemy;
    
    // Main Methods
    public void StartFight()
    {
        // The lists are cleared first because the AddRange calls below append, so cards from a
        // previous fight would otherwise remain.
        FightInventory.Instance.playerAbilities.Clear();
        FightInventory.Instance.playerSpells.Clear();

        FightInventory.Instance.enemyAbilities.Clear();
        FightInventory.Instance.enemySpells.Clear();

        int locationInfoNumber = difficultyMaps[(int)difficulty].currentStage;

        fightingMain.glInfo.musicVolume = 2f;
        fightingMain.glInfo.music = true;
        // The stage's locationType cast to int picks the arena theme, so arenaThemes needs an
        // entry for each location type in use.
        fightingMain.glInfo.stages[0].music = locationsInfo.arenaThemes[(int)difficultyMaps[(int)difficulty].locations[locationInfoNumber].locationType];

        player = fighterInfos.fightersManagers[extendedCompoments.menuManager.selectedCharacterId];
        enemy = difficultyMaps[(int)difficulty].locations[difficultyMaps[(int)difficulty].currentStage].enemyFighter;

        // Setting the two main characters
        fightingMain.glInfo.p1CharStorage = fightingMain.glInfo.player1Character = player.character;
        fightingMain.glInfo.p2CharStorage = fightingMain.glInfo.player2Character = enemy.character;

        // Passive cards become abilities and active cards become spells, added as attack cards
        // first, then defense cards, then combine cards.
        FightInventory.Instance.playerAbilities.AddRange(player.passiveCards.attackCards.ToList());
        FightInventory.Instance.playerAbilities.AddRange(player.passiveCards.defenseCards.ToList());

        FightInventory.Instance.playerSpells.AddRange(player.activeCards.attackCards.ToList());
        FightInventory.Instance.playerSpells.AddRange(player.activeCards.defenseCards.ToList());
        FightInventory.Instance.playerSpells.AddRange(player.activeCards.combineCards.ToList());

        // Здесь случайные карты вставляем в игру перед боем
        FindObjectOfType<FightInventory>().enemyType = difficultyMaps[(int)difficulty].locations[locationInfoNumber].enemyType;

        // Enemy cards are generated only after enemyType and both fighters are set, with the
        // difficulty passed as an int.
        FightInventory.Instance.player = fighterInfos.fightersManagers[extendedCompoments.menuManager.selectedCharacterId];
        FightInventory.Instance.enemy = enemy;
        FightInventory.Instance.GenerateEnemeysCards(FightInventory.Instance.enemyType, (int)difficulty);

        // The active scene is unloaded and the fight scene is then loaded in Single mode, which
        // replaces all loaded scenes.
        SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
        SceneManager.LoadScene(fightScene, LoadSceneMode.Single);
    }

    private void Awake()
    {
        // This runs in Awake so fighter and card stats are refreshed before Start passes
        // fightersManagers to FightInventory.
        extendedCompoments.localizationUpdate.UpdateLocalization();
    }

    private void Start()
    {
        FightInventory.Instance.fighterManagers = fighterInfos.fightersManagers;

        SceneManager.LoadScene(menuScene, LoadSceneMode.Additive);
        // The loop starts at 1 because each map is opened by the level before it: with
        // comlitedLevels = {true, false}, map 1 opens and map 2 stays closed.
        for (int i = 1; i < difficultyMaps.Length; i++)
        {
            difficultyMaps[i].diffInfo.isOpen = comlitedLevels[i - 1];
        }
    }

    public void LoadNames()
    {
        // Rebuilds arenaNames to match arena one for one, using each object's name.
        locationsInfo.arenaNames = new string[locationsInfo.arena.Length];

        for(int i = 0; i < locationsInfo.arena.Length; i++)
        {
            locationsInfo.arenaNames[i] = locationsInfo.arena[i].name;
        }
    }

    IEnumerator LoadScene()
    {
        // Waits for the end of the current frame, then loads the loading scene in Single mode.
        yield return new WaitForEndOfFrame();

        SceneManager.LoadScene("scene_Loading", LoadSceneMode.Single);
    }
}
