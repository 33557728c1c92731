using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Carries the fighters and their cards from the menu into the fight and on to the next battle.
/// </summary>
public class FightInventory : MonoBehaviour
{
    private static FightInventory _instance;

    public static FightInventory Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<FightInventory>();
                if (_instance == null)
                {
                    _instance = new GameObject("FightInventory").AddComponent<FightInventory>();
                }
            }
            return _instance;
        }
    }

    public List<CardInfo> playerAbilities = new List<CardInfo>();
    public List<CardInfo> playerSpells = new List<CardInfo>();
    public List<CardInfo> enemyAbilities = new List<CardInfo>();
    public List<CardInfo> enemySpells = new List<CardInfo>();
    public MapLocationInfo.EnemyType enemyType;
    public FighterManager player;
    public FighterManager enemy;
    public FighterManager[] fighterManagers;
    public CardInfo[] cards;
    public int frameRate = 60;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        Application.targetFrameRate = frameRate;
    }

    /// <summary>
    /// The card's index in the catalogue, the id kept in the save; a card not found gives 0.
    /// </summary>
    public int GetCardId(CardInfo card)
    {
        return Mathf.Max(System.Array.IndexOf(cards, card), 0);
    }

    /// <summary>
    /// Fills the enemy's passive slots and its two spells with random cards of the difficulty's level;
    /// a SemiBoss holds cards one level higher and a Boss two, up to Epic.
    /// </summary>
    public void GenerateEnemeysCards(MapLocationInfo.EnemyType enemyType, int difficulty)
    {
        CardInfo.Level level = (CardInfo.Level)Mathf.Min(difficulty + (int)enemyType, (int)CardInfo.Level.Epic);
        enemyAbilities.Clear();
        enemySpells.Clear();
        foreach (CardInfo slot in enemy.passiveCards.attackCards)
        {
            enemyAbilities.Add(GetRandomCardByLevel(level, CardInfo.AbilityType.Attack, CardInfo.UsingType.Passive));
        }
        foreach (CardInfo slot in enemy.passiveCards.defenseCards)
        {
            enemyAbilities.Add(GetRandomCardByLevel(level, CardInfo.AbilityType.Defense, CardInfo.UsingType.Passive));
        }
        for (int i = 0; i < 2; i++)
        {
            enemySpells.Add(GetRandomCardByLevel(level, CardInfo.AbilityType.Combine, CardInfo.UsingType.Active));
        }
    }

    /// <summary>
    /// As CardManager.GetRandomCardByLevel: Combine as a type accepts any ability type.
    /// </summary>
    private CardInfo GetRandomCardByLevel(CardInfo.Level level, CardInfo.AbilityType type, CardInfo.UsingType usingType)
    {
        List<CardInfo> card = cards.Where(c => c.level == level && c.usingType == usingType && (type == CardInfo.AbilityType.Combine || c.abilityType == type)).ToList();
        return card[Random.Range(0, card.Count)];
    }
}
