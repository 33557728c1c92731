/*
 * A cheat panel that starts hidden and, when a MainManager existed at startup, copies the
 * training, CPU and frame-rate settings into its controls every frame. Its UI callbacks write
 * those settings back, change player 1 and player 2 life and gauge through UFE, and edit campaign
 * progress. Campaign edits go into the first campaign slot before SaveManager writes to disk.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.UI;

public class Cheats : MonoBehaviour
{
    public GlobalInfo globalInfo;
    public Toggle tutorMode;
    public Toggle cpuController;
    public InputField textFrameRate;
    public bool menu;
    public AudioClip[] sounds;

    // Use this for initialization
    void Start()
    {
        gameObject.SetActive(false);
        // Computed once, so menu does not change if a MainManager appears or disappears later.
        menu = FindObjectOfType<MainManager>() != null;
    }

    void Update()
    {
        if (menu)
        {
            tutorMode.isOn = globalInfo.debugOptions.trainingMode;
            cpuController.isOn = globalInfo.p2CPUControl;
            // Skipping the refresh while the field has focus keeps typed text from being
            // overwritten every frame.
            if (!textFrameRate.isFocused)
            {
                textFrameRate.text = FightInventory.Instance.frameRate.ToString();
            }
        }
    }
    public void ApplyFrameRate()
    {
        int frameRate;
        // Text that is not an integer leaves the frame rate unchanged.
        if (int.TryParse(textFrameRate.text, out frameRate))
        {
            FightInventory.Instance.frameRate = frameRate;
        }
    }
    public void ChangeTrainingMode(bool on)
    {
        // The sound plays only while the toggle is visible, but the setting is stored either way.
        if (tutorMode.gameObject.activeInHierarchy)
        {
            if (on)
            {
                FindObjectOfType<AudioSource>().PlayOneShot(sounds[0]);
            }
            else
            {
                FindObjectOfType<AudioSource>().PlayOneShot(sounds[2]);
            }
        }
        globalInfo.debugOptions.trainingMode = on;
    }
    public void ChangeCPU(bool on)
    {
        globalInfo.p2CPUControl = on;
    }
    public void AddHealth()
    {
        UFE.GetPlayer1().currentLifePoints += 200;
        // Clamps to the maximum: 950 of 1000 plus 200 gives 1150, which becomes 1000.
        if (UFE.GetPlayer1().currentLifePoints > UFE.GetPlayer1().lifePoints)
        {
            UFE.GetPlayer1().currentLifePoints = UFE.GetPlayer1().lifePoints;
        }
    }
    public void OpenAllDifficulty()
    {
        FindObjectOfType<AudioSource>().PlayOneShot(sounds[2]);
        for (int i = 0; i < MainManager.Instance.comlitedLevels.Length; i++)
        {
            MainManager.Instance.comlitedLevels[i] = true;
        }

        // The save entry gets the same array that MainManager holds, and the reload rebuilds the
        // scene from the unlocked state.
        SaveManager.Instance.saveData.campainSaver[0].endDifficulty = MainManager.Instance.comlitedLevels;
        SaveManager.Instance.SaveData();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    public void AddGauge()
    {
        UFE.GetPlayer1().currentGaugePoints = UFE.GetPlayer1().maxGaugePoints;
    }
    public void ReduceHealth()
    {
        // 150 drops to 50, but 100 stays at 100 because the result would not be above zero.
        if (UFE.GetPlayer2().currentLifePoints - 100 > 0)
        {
            UFE.GetPlayer2().currentLifePoints -= 100;
        }
    }
    public void AddGaugeEnemy()
    {
        UFE.GetPlayer2().currentGaugePoints = UFE.GetPlayer2().maxGaugePoints;
    }
    public void _CheatAddMoney()
    {
        FindObjectOfType<AudioSource>().PlayOneShot(sounds[1]);
        MainManager.Instance.money += 2000;
        SaveManager.Instance.saveData.campainSaver[0].money = MainManager.Instance.money;
        SaveManager.Instance.SaveData();
    }
    public void _CheatResetData()
    {
        // Clears PlayerPrefs and deletes the campaign save file, then quits.
        PlayerPrefs.DeleteAll();
        File.Delete(Path.Combine(Application.persistentDataPath, "campain.sav"));
        Application.Quit();
    }
}
