/*
 * Shows a loading panel while two asynchronous load callbacks arrive, and appends a status line
 * from each to a text field. OnEnable registers OnAdsLoad with GBNHZinit and OnLoad with
 * LANRIDORCloud, and OnDisable removes both. The flags adsLoaded and balanceLoaded are shared
 * between the callbacks, so whichever callback runs second sees the other's flag and hides the
 * panel, in either order.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TestAds : MonoBehaviour
{
    [SerializeField]
    private GameObject loadingPanel;
    [SerializeField]
    private Text charText;
    [SerializeField]
    private string bookId;

    private bool adsLoaded;
    private bool balanceLoaded;

    [Serializable]
    public class CharInfo
    {
        public string name;
        public int age;
        public float health;
    }

    private void Start()
    {
        // This assigns rather than appends, so it clears any earlier text; the callbacks append
        // after it.
        charText.text = "Загрузка данных..\n";
    }

    private void OnEnable()
    {
        loadingPanel.SetActive(true);
        GBNHZinit.AddOnLoadListener(OnAdsLoad);
        LANRIDORCloud.AddOnLoadListener(OnLoad);
    }

    private void OnDisable()
    {
        GBNHZinit.RemoveOnLoadListener(OnAdsLoad);
        LANRIDORCloud.RemoveOnLoadListener(OnLoad);
    }

    private void OnAdsLoad(bool ok)
    {
        charText.text += ok ? "Загружены данные по Crosspromo и Youtube\n" : "Не загружены данные по Crosspromo и Youtube\n";
        adsLoaded = true;
        if (balanceLoaded)
        {
            loadingPanel.SetActive(false);
        }
    }

    private void OnLoad(string id, bool succsess)
    {
        // Callbacks for other ids are ignored and leave balanceLoaded false, so the panel stays
        // visible.
        if (id == bookId)
        {
            // Null means the sheet held no rows; succsess only selects whether the message names
            // the cloud or the file as the source.
            CharInfo[] characters = LANRIDORCloud.ReadSheet<CharInfo>(bookId, "characters");
            if (characters != null)
            {
                charText.text += succsess ? "Облако доступно\nЗагружены данные из <b>облака</b>\n" : "<color=red>Облако недоступно</color>\nЗагружены данные из <b>файла</b>\n";
                for (int i = 0; i < characters.Length; i++)
                {
                    charText.text += i + " - " + characters[i].name + " (" + characters[i].age + ") <color=red>" + characters[i].health + "</color>\n";
                }
            }
            else
            {
                charText.text += succsess ? "Облако доступно\nДанных нет\n" : "<color=red>Облако недоступно</color>\nДанных в файле нет\n";
            }

            balanceLoaded = true;
            if (adsLoaded)
            {
                loadingPanel.SetActive(false);
            }
        }
    }

    public void Restart()
    {
        loadingPanel.SetActive(true);
        // This reloads the scene with build index 0; the panel covers the screen until the new
        // scene replaces it.
        SceneManager.LoadScene(0);
    }

    public void Reward()
    {
        charText.text = "Reward\n";
    }
}
