/*
 * Picks and shows one map stage. GenerateStage draws an opponent that is neither the player's
 * selected fighter nor already used on the map, chooses a location type from the stage's enemy
 * tier, and sets the location and enemy-class icons. The shared MapManager list enemyesInMap keeps
 * opponents unique across stages, so it must already hold the ids of the stages placed before. The
 * isGeneratedBefore and needReGenerate flags decide whether the opponent and location are rerolled
 * or kept as already assigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MapLocationInfo : MonoBehaviour
{
    public MapManager difManager;

    public Vector3 startPos;

    public Image iconStageClass;
    public Image iconLocation;
    public Sprite[] locationsSprites;

    public enum EnemyType
    {
        Normal,
        SemiBoss,
        Boss
    }
    public enum LocationType
    {
        Mountain,
        River,
        Lake,
        Forest,
        Throne,
        Vilage,
        Bridge,
        Desert
    }

    public FighterManager.FighterClass enemyClass;

    public FighterManager enemyFighter;
    public int idEnemyFighter;

    [HideInInspector]public CharacterInfo enemyCharacter;

    private MenuManager mm;

    public bool isGeneratedBefore;
    public bool needReGenerate;
    public LocationType locationType;

    public EnemyType enemyType;
    public Sprite[] normalEnemySprites;
    public Sprite[] semiBossEnemySprites;
    public Sprite[] bossEnemySprites;

    public bool isCompleted;

    private void Awake()
    {
        // Records the position the object has in the scene before any runtime change.
        startPos = transform.localPosition;
    }
    private float RandomFloat(float range)
    {
        return UnityEngine.Random.Range(-range, range);
    }

    public void GenerateStage(bool randomLoc, Transform locParent, LocationType previousLoc)
    {
        iconLocation.transform.SetParent(transform);
        iconLocation.transform.localScale = Vector3.one;

        mm = MainManager.Instance.extendedCompoments.menuManager;

        // Rerolls only for a fresh stage or one flagged for regeneration; a restored stage keeps
        // the enemyFighter assigned to it beforehand.
        if (!isGeneratedBefore || needReGenerate)
        {
            do
            {
                idEnemyFighter = UnityEngine.Random.Range(0, mm.playerFighters.Count);
                enemyFighter = mm.playerFighters[idEnemyFighter];

            } while (enemyFighter == mm.playerFighters[mm.selectedCharacterId] || difManager.enemyesInMap.Contains(idEnemyFighter));
            difManager.enemyesInMap.Add(idEnemyFighter);
            enemyFighter = mm.playerFighters[idEnemyFighter];
            needReGenerate = false;
        }


        enemyClass = enemyFighter.fighterClass;
        enemyCharacter = enemyFighter.character;

        // needReGenerate is already false here when the block above ran, so a regenerated stage
        // (isGeneratedBefore false) also gets a new location, while a restored one keeps its saved
        // type.
        if (!isGeneratedBefore && !needReGenerate)
        {
            if (enemyType == EnemyType.Normal)
            {
                if (randomLoc)
                {
                    Array locationTypes = Enum.GetValues(typeof(LocationType));
                    do
                    {
                        // Draws any type except the previous stage's and Throne; with previousLoc
                        // Throne, as for the first stage, only Throne is excluded, leaving seven
                        // choices.
                        locationType = (LocationType)UnityEngine.Random.Range(0, locationTypes.Length);
                    } while (locationType == previousLoc || locationType == LocationType.Throne);
                }
            }
            else if (enemyType == EnemyType.SemiBoss)
            {
                locationType = LocationType.Vilage;
            }
            else if (enemyType == EnemyType.Boss)
            {
                locationType = LocationType.Throne;
            }
        }
        

        // The sprite array is indexed in enum order, so it needs an entry for each of the eight
        // location types.
        iconLocation.sprite = locationsSprites[(int)locationType];

        iconLocation.transform.SetParent(locParent);
        iconLocation.transform.localScale = Vector3.one;

        // A missing sprite leaves the icon in place but fully transparent.
        if(iconLocation.sprite != null)
        {
            iconLocation.color = Color.white;
            iconLocation.SetNativeSize();
        }
        else
        {
            iconLocation.color = Color.clear;
        }


        switch (enemyType) /*Get enemy sprite by class and difficulty level*/
        {
            case EnemyType.Normal:

                // Index 3 holds the completed-stage sprite; otherwise the sprite is picked by the
                // fighter class's enum value.
                if (isCompleted) iconStageClass.sprite = normalEnemySprites[3];
                else iconStageClass.sprite = normalEnemySprites[(int)enemyClass];
                break;
            case EnemyType.SemiBoss:

                if (isCompleted) iconStageClass.sprite = semiBossEnemySprites[3];
                else iconStageClass.sprite = semiBossEnemySprites[(int)enemyClass];
                break;
            case EnemyType.Boss:

                if (isCompleted) iconStageClass.sprite = bossEnemySprites[3];
                else iconStageClass.sprite = bossEnemySprites[(int)enemyClass];
                break;
        }
    }
}
