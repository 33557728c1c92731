/*
 * Restores a saved campaign into the scene's managers when this object starts. LoadData has
 * SaveManager.Instance load the save and takes the first campaign entry. It copies that entry's
 * money, completed levels, owned cards, bought fighters, active difficulty and per-map enemies and
 * location types into MainManager and CardManager. It then calls ActivateObjects, which enables
 * the listed objects, has MenuManager build card slots, and fills five card arrays on each
 * matching fighter. Saved cards are stored as indices into cardManager.cards, so that list's order
 * decides which card each saved number becomes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DataManager : MonoBehaviour
{

    public SaveManager saveManager;
    /// <summary>
    /// Objects switched on by ActivateObjects; the default is empty, so nothing is enabled unless
    /// entries are assigned.
    /// </summary>
    public GameObject[] activatedObj = new GameObject[] { };
    [Header("Receivings")]
    public MainManager mainManager;
    public MenuManager menuManager;
    public CardManager cardManager;
    /// <summary>
    /// Set in LoadData and read again by ActivateObjects, so calling ActivateObjects before any
    /// LoadData would find it null.
    /// </summary>
    SaveCell saveCell;

    void Start()
    {
        LoadData();
    }

    public void LoadData()
    {
        SaveManager.Instance.LoadData();
  
        // Only campaign slot 0 is read.
        saveCell = SaveManager.Instance.saveData.campainSaver[0];
        // The save entry's arena names are overwritten with the scene's names rather than read
        // from the save.
        saveCell.arenas = mainManager.locationsInfo.arenaNames;

        mainManager.money = saveCell.money;

        // The list is replaced rather than appended to, so a second LoadData does not stack cards
        // on top of earlier ones.
        cardManager.playerCards = new List<CardInfo>();
        

        mainManager.comlitedLevels = saveCell.endDifficulty;


        for (int i = 0; i < saveCell.playerCards.Count; i++)
        {
            // Each saved number indexes cardManager.cards; saved [3, 3, 7] yields two entries of
            // card 3 and one of card 7.
            cardManager.playerCards.Add(cardManager.cards[saveCell.playerCards[i]]);
        }

        mainManager.fighterInfos.boughtFighters = saveCell.boughtCharacters;

        // On the first load the tables get one row per difficulty map and 10 columns, all zero,
        // and the maps keep their scene values. On later loads location j of map i reads column j,
        // so a map with more than 10 locations would go out of range.
        if (!saveCell.arrayCreated)
        {
            saveCell.enemyesFighters = new int[mainManager.difficultyMaps.Length,10];
            saveCell.locationsId = new int[mainManager.difficultyMaps.Length, 10];
            saveCell.arrayCreated = true;
        }
        else
        {
            for(int i = 0; i < mainManager.difficultyMaps.Length; i++)
            {
                for (int j = 0; j < mainManager.difficultyMaps[i].locations.Count; j++)
                {
                    // The saved number indexes fightersManagers, and the location type is stored
                    // as the enum's integer value.
                    mainManager.difficultyMaps[i].locations[j].enemyFighter = mainManager.fighterInfos.fightersManagers[ saveCell.enemyesFighters[i, j] ];
                    mainManager.difficultyMaps[i].locations[j].locationType = (MapLocationInfo.LocationType) saveCell.locationsId[i, j];
                }
            }
        }

        // The same saved number is cast to the difficulty enum and used as the index into
        // difficultyMaps.
        mainManager.difficulty = (MainManager.Difficulty) saveCell.activeDifficulty;
        
        mainManager.difficultyMaps[saveCell.activeDifficulty].diffInfo.isActive = true;
        // The saved idBattle becomes the active map's battleComplited count.
        mainManager.difficultyMaps[saveCell.activeDifficulty].diffInfo.battleComplited = saveCell.idBattle;

        // Called last because it reads the saveCell dictionaries fetched above.
        ActivateObjects();
    }

    /// <summary>
    /// For each saved name, every fighter whose nameModel matches gets a new passive attack array
    /// of the saved length. A value of -1 leaves its slot null; other values index
    /// cardManager.cards, so [2, -1, 5] becomes cards[2], null, cards[5]. Names that match no
    /// fighter change nothing.
    /// </summary>
    public void LoadPassiveAttackCards(Dictionary<string, int[]> characterCards)
    {
        // Keys and Values of an unmodified Dictionary enumerate in the same order, so ElementAt(i)
        // on each pairs a name with its own array.
        for (int i = 0; i < characterCards.Count; i++)
        {
            foreach (FighterManager character in mainManager.fighterInfos.fightersManagers)
            {
                if(character.nameModel == characterCards.Keys.ElementAt(i))
                {
                
                    character.passiveCards.attackCards = new CardInfo[characterCards.Values.ElementAt(i).Length];

                    for (int j = 0; j < character.passiveCards.attackCards.Length; j++)
                    {
                        if (characterCards.Values.ElementAt(i)[j] != -1)
                        {
                            character.passiveCards.attackCards[j] = cardManager.cards[characterCards.Values.ElementAt(i)[j]];
                        }
                       
                    }

                }
            }          
        }
    }
    /// <summary>
    /// Same steps as the passive attack loader, filling activeCards.attackCards.
    /// </summary>
    public void LoadActiveAttackCards(Dictionary<string, int[]> characterCards)
    {

        for (int i = 0; i < characterCards.Count; i++)
        {
            foreach (FighterManager character in mainManager.fighterInfos.fightersManagers)
            {
                if (character.nameModel == characterCards.Keys.ElementAt(i))
                {
                   
                    character.activeCards.attackCards = new CardInfo[characterCards.Values.ElementAt(i).Length];

                    for (int j = 0; j < character.activeCards.attackCards.Length; j++)
                    {
                        if (characterCards.Values.ElementAt(i)[j] != -1)
                        {
                            
                            character.activeCards.attackCards[j] = cardManager.cards[characterCards.Values.ElementAt(i)[j]];
                        }
                       
                    }

                }
            }
        }
    }
    /// <summary>
    /// Same steps, filling passiveCards.defenseCards.
    /// </summary>
    public void LoadPassiveDefenseCards(Dictionary<string, int[]> characterCards)
    {

        for (int i = 0; i < characterCards.Count; i++)
        {
            foreach (FighterManager character in mainManager.fighterInfos.fightersManagers)
            {
                if (character.nameModel == characterCards.Keys.ElementAt(i))
                {
                    
                    character.passiveCards.defenseCards = new CardInfo[characterCards.Values.ElementAt(i).Length];

                    for (int j = 0; j < character.passiveCards.defenseCards.Length; j++)
                    {
                        if (characterCards.Values.ElementAt(i)[j] != -1)
                        {
                            character.passiveCards.defenseCards[j] = cardManager.cards[characterCards.Values.ElementAt(i)[j]];
                           
                        }
                       
                    }

                }
            }
        }
    }
    /// <summary>
    /// Same steps, filling activeCards.defenseCards.
    /// </summary>
    public void LoadActiveDefenseCards(Dictionary<string, int[]> characterCards)
    {

        for (int i = 0; i < characterCards.Count; i++)
        {
            foreach (FighterManager character in mainManager.fighterInfos.fightersManagers)
            {
                if (character.nameModel == characterCards.Keys.ElementAt(i))
                {                 
                    character.activeCards.defenseCards = new CardInfo[characterCards.Values.ElementAt(i).Length];

                    for (int j = 0; j < character.activeCards.defenseCards.Length; j++)
                    {
                        if (characterCards.Values.ElementAt(i)[j] != -1)
                        {

                            character.activeCards.defenseCards[j] = cardManager.cards[characterCards.Values.ElementAt(i)[j]];
                            
                        }
                      
                    }

                }
            }
        }
    }
    /// <summary>
    /// Same steps, filling activeCards.combineCards from the saved combine-card dictionary.
    /// </summary>
    public void LoadActiveCards(Dictionary<string, int[]> characterCards)
    {

        for (int i = 0; i < characterCards.Count; i++)
        {
            foreach (FighterManager character in mainManager.fighterInfos.fightersManagers)
            {
                if (character.nameModel == characterCards.Keys.ElementAt(i))
                {
                    
                    character.activeCards.combineCards = new CardInfo[characterCards.Values.ElementAt(i).Length];

                    for (int j = 0; j < character.activeCards.combineCards.Length; j++)
                    {
                        if (characterCards.Values.ElementAt(i)[j] != -1)
                        {
                            
                            character.activeCards.combineCards[j] = cardManager.cards[characterCards.Values.ElementAt(i)[j]];
                            
                        }
                       
                    }

                }
            }
        }
    }

    public void ActivateObjects()
    {
        foreach (GameObject obj in activatedObj)
            obj.SetActive(true);

        // Runs before the five loaders below, so it sees each fighter's card arrays as they were
        // before this load.
        menuManager.GenerateCharacterCardsSlot();

        LoadPassiveAttackCards(saveCell.charactersPassiveAttackCards);
        LoadActiveAttackCards(saveCell.charactersActiveAttackCards);
        LoadPassiveDefenseCards(saveCell.charactersPassiveDefenseCards);
        LoadActiveDefenseCards(saveCell.charactersActiveDefenseCards);
        LoadActiveCards(saveCell.charactersActiveCombineCards);
    }


}
