/*
 * Builds and tracks the campaign map for the difficulty in diffInfo. GenerateMap either rolls
 * every stage in list order, each excluding the previous stage's location type, and writes
 * fighters, location types and enemy tiers into the first campaign save slot under [difficulty,
 * stage], or restores them from that slot and rebuilds the icons. ReGenerateMap rerolls only the
 * stages whose opponent matches the player's selected character. The player marker glides each
 * frame from previousStage toward currentStage, and the line renderer joins the stage icons in
 * list order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class MapManager : MonoBehaviour 
{
    public DifficultyInfo diffInfo;
    public List<MapLocationInfo> locations;
    /// <summary>
    /// Fighter ids already placed on this map; MapLocationInfo.GenerateStage reads this list and
    /// adds to it to keep opponents unique.
    /// </summary>
    public List<int> enemyesInMap;

    public Transform locationIconParent;

    public UILineRenderer lineRenderer;

    public Transform playerIcon;
    public int previousStage; //previous complete stage
    public int currentStage; //need complete current stage
    public bool isGenerated;
    public List<UnityEngine.Object> scenes = new List<UnityEngine.Object>();

    private void Start()
    {
        // With a saved idBattle of 0 the marker is left where it is; otherwise it starts on the
        // last completed stage.
        currentStage = SaveManager.Instance.saveData.campainSaver[0].idBattle; //0 - standart diff
        if(currentStage - 1 >=0)
        {
            playerIcon.position = locations[currentStage - 1].iconStageClass.transform.position;
        }
    }

    private void Update()
    {
        if(previousStage != currentStage)
        {
            // Each frame the marker covers a fraction Time.deltaTime * 2 of the remaining
            // distance, about 3.3% at 60 fps, so it slows as it nears the target.
            playerIcon.position = Vector3.Lerp(playerIcon.position, locations[currentStage].iconStageClass.transform.position, Time.deltaTime * 2);
            // Within one world unit the move counts as done, and matching the two indices stops
            // further updates.
            if(Vector3.Distance(playerIcon.position, locations[currentStage].iconStageClass.transform.position) < 1 )
            {
                previousStage = currentStage;
            }
        }
    }

    public void ReGenerateMap()
    {
        if (isGenerated)
        {
            SaveCell cell = SaveManager.Instance.saveData.campainSaver[0];
            int d = (int)diffInfo.difficulty;
            gameObject.SetActive(true);
            for (int i = 0; i < locations.Count; i++) /*Last in list is last enemy*/
            {
                // Only a stage whose opponent is the player's selected fighter is rerolled; the
                // other stages and their saved data stay as they are.
                if (MainManager.Instance.extendedCompoments.menuManager.selectedCharacterId == locations[i].idEnemyFighter)
                {
                    locations[i].isGeneratedBefore = false;
                    locations[i].needReGenerate = true;
                    if (i > 0)
                    {
                        // GenerateStage also rejects this id as the selected fighter, so freeing
                        // it here does not let it come back.
                        enemyesInMap.Remove( locations[i].idEnemyFighter);
                        locations[i].GenerateStage(true, locationIconParent, locations[i - 1].locationType);
                    }
                    else if (i == 0)
                    {
                        locations[i].GenerateStage(true, locationIconParent, MapLocationInfo.LocationType.Throne);
                    }

                    cell.enemyesFighters[d, i] = locations[i].idEnemyFighter;
                    cell.locationsId[d, i] = (int)locations[i].locationType;

                    // Each line point is the stage's local position plus the offset of its class
                    // icon, so the path runs through the icons.
                    lineRenderer.Points[i] = locations[i].transform.localPosition + locations[i].iconStageClass.transform.localPosition;

                    cell.enemyesType[d, i] = (int)locations[i].enemyType;
                }
            }

            SaveManager.Instance.SaveData();
        }
    }

    public void GenerateMap()
    {
        SaveCell cell = SaveManager.Instance.saveData.campainSaver[0];
        int d = (int)diffInfo.difficulty;


        gameObject.SetActive(true);
        // Each difficulty has its own generated flag and its own row in the save arrays, indexed
        // by d.
        isGenerated = cell.difficultyIsGenerated[d];

        if (!isGenerated)
        {
            lineRenderer.Points = new Vector2[locations.Count];
            for (int i = 0; i < locations.Count; i++) /*Last in list is last enemy*/
            {
                locations[i].isGeneratedBefore = false;
                if (i > 0)
                {
                    locations[i].GenerateStage( true, locationIconParent, locations[i - 1].locationType);
                }
                else if (i == 0)
                {
                    // The first stage has no predecessor; passing Throne, which is excluded in any
                    // case, adds no further limit.
                    locations[i].GenerateStage(true, locationIconParent, MapLocationInfo.LocationType.Throne); 
                }

                cell.enemyesFighters[d, i] = locations[i].idEnemyFighter;
                cell.locationsId[d, i] = (int)locations[i].locationType;

                lineRenderer.Points[i] = locations[i].transform.localPosition + locations[i].iconStageClass.transform.localPosition;

                cell.enemyesType[d, i] = (int)locations[i].enemyType;
            }
            // Setting and saving the flag makes the next call take the restore branch instead of
            // rerolling.
            isGenerated = true;
            cell.difficultyIsGenerated[d] = isGenerated;

            SaveManager.Instance.SaveData();
        }
        else
        {
            lineRenderer.Points = new Vector2[locations.Count];
            for (int i = 0; i < locations.Count; i++) /*Last in list is last enemy*/
            {
                locations[i].isGeneratedBefore = true;
                // Type and opponent are restored before GenerateStage; with isGeneratedBefore set,
                // it only rebuilds the icons and does not reroll. The opponent is marked as used,
                // so a later regenerate does not repeat it.
                locations[i].locationType = (MapLocationInfo.LocationType)cell.locationsId[d, i];
                locations[i].idEnemyFighter = cell.enemyesFighters[d, i];
                if (!enemyesInMap.Contains(locations[i].idEnemyFighter)) enemyesInMap.Add(locations[i].idEnemyFighter);
                locations[i].enemyFighter = MainManager.Instance.fighterInfos.fightersManagers[cell.enemyesFighters[d, i]];
                if (i > 0)
                {
                    locations[i].GenerateStage(true, locationIconParent, locations[i - 1].locationType);
                }
                else if (i == 0)
                {
                    locations[i].GenerateStage(true, locationIconParent, MapLocationInfo.LocationType.Throne);
                }

                lineRenderer.Points[i] = locations[i].transform.localPosition + locations[i].iconStageClass.transform.localPosition;
            }
        }

        // While the marker is still moving, it is put back on the stage it left so the glide in
        // Update starts again; otherwise it sits on the current stage.
        if (previousStage != currentStage)
        {
            playerIcon.position = locations[previousStage].iconStageClass.transform.position;
        }
        else
        {
            playerIcon.position = locations[currentStage].iconStageClass.transform.position;
        }
    }
}
