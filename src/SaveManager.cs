using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Keeps the campaign save across scenes and reads and writes it as campain.sav in the persistent
/// data folder. Slot 0 of campainSaver is the campaign being played.
/// </summary>
public class SaveManager : MonoBehaviour
{
    private static SaveManager _instance;

    public static SaveManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SaveManager>();
                if (_instance == null)
                {
                    _instance = new GameObject("SaveManager").AddComponent<SaveManager>();
                }
            }
            return _instance;
        }
    }

    [System.Serializable]
    public class CampainData
    {
        public SaveCell[] campainSaver;
    }

    public CampainData saveData;

    private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

    private string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "campain.sav"); }
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        LoadData();
    }

    /// <summary>
    /// Reads the save file; without one a new campaign starts, which is written on the first SaveData.
    /// </summary>
    public void LoadData()
    {
        if (File.Exists(SavePath))
        {
            saveData = JsonConvert.DeserializeObject<CampainData>(File.ReadAllText(SavePath), settings);
        }
        else
        {
            saveData = new CampainData { campainSaver = new SaveCell[] { NewCampain() } };
        }
    }

    public void SaveData()
    {
        File.WriteAllText(SavePath, JsonConvert.SerializeObject(saveData, settings));
    }

    /// <summary>
    /// Five difficulties with three lives each, and only the first fighter owned.
    /// </summary>
    private SaveCell NewCampain()
    {
        SaveCell cell = new SaveCell();
        cell.endDifficulty = new bool[5];
        cell.countEndDifficulty = new int[5];
        cell.difficultyLivesStart = new int[] { 3, 3, 3, 3, 3 };
        cell.difficultyLivesCurrent = new int[] { 3, 3, 3, 3, 3 };
        // The fighters are known only where a MainManager is loaded; the menu's DataManager loads the
        // save again there.
        MainManager mainManager = FindObjectOfType<MainManager>();
        cell.boughtCharacters = new bool[mainManager != null ? mainManager.fighterInfos.fightersManagers.Length : 1];
        cell.boughtCharacters[0] = true;
        cell.soundsVolume = 0.5f;
        cell.musicVolume = 0.5f;
        return cell;
    }
}
