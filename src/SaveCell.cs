/*
 * A plain data holder with no behaviour that other code fills and reads for one save: money,
 * arenas, per-difficulty progress and lives, owned characters and cards, volume and language
 * settings, and tutorial flags.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
				
[System.Serializable]
public class SaveCell
{		
	public bool firstCharacterIsSelected;		
	public bool arrayCreated;		
	public int money;
	public string[] arenas;
	public bool compainComplited;
	/// <summary>
	/// Fixed sizes: five flags, two 5x10 grids and one 5x12 grid, allocated on construction;
	/// endDifficulty and the other arrays start null.
	/// </summary>
	public bool[] difficultyIsGenerated = new bool[5];
	public int[,] locationsId = new int[5,10];
	public int[,] enemyesType = new int[5,10];
	public int[,] enemyesFighters = new int[5,12];
	public int idBattle;
	public int activeDifficulty;
	public bool[] endDifficulty;
	public int[] countEndDifficulty;
	public int[] difficultyLivesCurrent;
	public int[] difficultyLivesStart;
	public List<int> playerCards = new List<int>();
	public int selectedCharacter;	
	public bool[] boughtCharacters;
	public float soundsVolume;
	public float musicVolume;
	public bool languageSelected;
    public int languageId;
	public bool tutorTempl;
	public bool tutorCardShop;
	public bool tutorCharacterSettings;
	public bool tutorCharacterSettings_2;
	public bool battleTutor;
	/// <summary>
	/// Each of these five maps is keyed by a string and holds an int array; all start empty.
	/// </summary>
	public Dictionary<string,int[]> charactersPassiveAttackCards = new Dictionary<string, int[]>();
	public Dictionary<string,int[]> charactersActiveAttackCards = new Dictionary<string, int[]>();
	public Dictionary<string,int[]> charactersPassiveDefenseCards = new Dictionary<string, int[]>();
	public Dictionary<string,int[]> charactersActiveDefenseCards = new Dictionary<string, int[]>();
	public Dictionary<string,int[]> charactersActiveCombineCards = new Dictionary<string, int[]>();
}
