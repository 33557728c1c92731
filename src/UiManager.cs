/*
 * Drives the menu UI. Each frame it sets the buy/select button for the fighter being previewed,
 * copies the money count into every money label, eases three modal windows and two scrollbars
 * toward their targets, and keeps the active UI element enabled. Public methods called from UI
 * events only set flags, start positions or card visibility, and Update animates from those flags
 * on later frames. The setting, slot-question and difficulty-question windows share one scheme:
 * opening snaps the window to its start point over a clear backdrop, Update slides it onto the
 * backdrop and darkens it, and closing slides it back and deactivates the backdrop once it is near
 * and faded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BraroLia.Localization;

public class UiManager : MonoBehaviour
{
	#region Singleton
	/// <summary>
	/// Cached instance. It stays null until the getter finds a UiManager in the scene.
	/// </summary>
	private static UiManager _instance;
	public static UiManager Instance
	{
		get
		{
			// While nothing is cached, every access searches the scene again. If no UiManager
			// exists, the getter returns null.
			if (_instance == null)
			{
				UiManager instance = FindObjectOfType<UiManager>();
				if (instance != null)
				{
					_instance = instance;
				}
			}
			return _instance;
		}
	}
	#endregion
	
    public Canvas mainCanvas;
    public CanvasScaler mainCanvasScaler;
    public GameObject blocker;

    [Header("Difficulty")]
    public DifficultyInfo[] difInfo;

    [Header("Windows")]
    public Image windowMenu;
    public RectTransform attackCards;
    public RectTransform deffenseCards;
    public GameObject congratulation;
    public RectTransform congratulationRewardCard;
    public GameObject congratulationParticle;

    [Header("ScrollBars")]
    public Scrollbar attackScrollBard;
    public Scrollbar defenseScrollBard;
    /// <summary>
    /// Set by ScrollToEnd and ScrollToStart and cleared by Update once both scrollbars reach the
    /// end value, so a scroll runs over several frames.
    /// </summary>
    private bool needScrollToEnd;
    private bool needScrollToStart;

    [Header("UI Elements")]
    public float speedWindow;

    [Header("Cards")]
    public CardInfo.Level cardLevel;
    /// <summary>
    /// Shown while isActiveCards is true, with passiveCards shown otherwise. Each item's card.level
    /// decides whether it passes the level filter.
    /// </summary>
    public List<CardUiInfo> activeCards;
    public List<CardUiInfo> passiveCards;
    public bool isActiveCards;
    /// <summary>
    /// Indexed by (int)CardInfo.Level. The entry for a locked level is shown when ChangeLevelAttack
    /// refuses that level.
    /// </summary>
    public GameObject[] blockedInfo;

    [Header("Character - Setting")]
    public Text characterSettingNameTextHeader;
    public FighterManager.FighterClass fighterClassSetting;
    public List<GameObject> modelsSetting;
    public Toggle buttonAssasin;
    public Toggle buttonWarrior;
    public Toggle buttonBodyguard;
    public Text buttonSelectCharacter;
    public GameObject price;
    public Text priceModel;
    public GameObject buttonInventory;
    public Image settingBackground;
    public Transform settingWindow;
    public Transform settingStartPos;
    public bool viewSetting;
    public Text characterSettingNameText;
    public Image characterSettingIcon;
    public Text characterSettingClassText;
    public Text characterSettingDescriptionText;
    public Text characterSettingAgeText;
    public Text characterSettingWeightthText;
    public Text characterSettingGrowthText;

    [Header("Character - Setting - Cards")]
    public RectTransform attackPanelCard;
    public RectTransform defensePanelCard;
    public RectTransform activePanelCard;

    [Header("Character - Setting - SlotQuestion")]
    public Image questionBackground;
    public Transform questionWindow;
    public Transform questionStartPos;
    public bool viewQuestion;

    [Header("Game - Compains - ChangeCompainQestion")]
    public Image qDifficultyBackground;
    public Transform qDifficultyWindow;
    public Transform qDifficultyStartPos;
    public bool viewQDifficulty;

    [Header("Character - Inventery - Stats")]
    public Text statDamageText;
    public Text statHealthText;
    public Text statDodgeText;
    public Text statCriticalChanceText;
    public Text statBurstInText;
    public Text statBurstOutText;
    public Text statRegenerationText;

    [Header("Text")]
    public Text[] moneyText;

    public UiElement activeElement;
    /// <summary>
    /// Set in Start. Update reads the previewed and committed fighter ids from it, so Update relies
    /// on Start having run first.
    /// </summary>
    private MenuManager mm;

    private void Start()
    {
        LoadDifficulty();
        // The blocker is switched on here, and nothing in this class turns it off.
        blocker.SetActive(true);
        mm = MainManager.Instance.extendedCompoments.menuManager;
    }

    // lock all difficulties except the first one
    public void LoadDifficulty()
    {
        // An empty difInfo array throws IndexOutOfRangeException at the index-0 access, which
        // stops Start before mm is set.
        for (int i = 0; i < difInfo.Length; i++)
        {
            difInfo[i].lockedImage.SetActive(true);
        }
        difInfo[0].lockedImage.SetActive(false);
    }

    private void Update()
    {
        #region Buy Buttons
        // The previewed fighter decides the button. If it is owned, the label reads SELECTED when
        // it is also the committed choice and SELECT otherwise, and the inventory button replaces
        // the price. If it is not owned, the shop price from the sheet is shown with a BUY label.
        if (MainManager.Instance.fighterInfos.boughtFighters[mm.selectedCharacterIdTemporarily])
        {
            if (mm.selectedCharacterId == mm.selectedCharacterIdTemporarily)
            {
                buttonSelectCharacter.text = LANRIDORLocalization.Instance.GetText("SELECTED", 0);
            }
            else
            {
                buttonSelectCharacter.text = LANRIDORLocalization.Instance.GetText("SELECT", 0);
            }
            buttonInventory.SetActive(true);
            price.SetActive(false);
        }
        else
        {
            priceModel.text =  GoogleSheetVariables.Instance._googleSheetShopCharacter.CHARACTER.ToString();
            price.SetActive(true);
            buttonInventory.SetActive(false);
            buttonSelectCharacter.text = LANRIDORLocalization.Instance.GetText("BUY", 0);
        }
        #endregion


        #region Update money count
        // Every label gets the same value each frame, so changes to MainManager.money appear
        // without an explicit refresh.
        foreach (Text money in moneyText)
        {
            money.text = MainManager.Instance.money.ToString();
        }
        #endregion

        #region Update Black Screen
        // Re-enables the current element every frame, so anything that deactivates it is undone on
        // the next Update.
        if (activeElement)
        {
            activeElement.gameObject.SetActive(true);
        }
        #endregion

        #region ScrollBars
        if (needScrollToEnd)
        {
            // Scrollbar.value is clamped to 0..1, so easing toward 2 overshoots and lands on
            // exactly 1, which lets the equality test end the scroll. Example: at 0.5 with t = 0.2
            // the value becomes 0.8, then 0.8 + 1.2 × 0.2 = 1.04, which is clamped to 1.
            attackScrollBard.value = Mathf.Lerp(attackScrollBard.value, 2, Time.deltaTime * 10);
            defenseScrollBard.value = Mathf.Lerp(defenseScrollBard.value, 2, Time.deltaTime * 10);
            if (attackScrollBard.value == 1 && defenseScrollBard.value == 1)
            {
                needScrollToEnd = false;
            }
        }

        if (needScrollToStart)
        {
            // Same approach toward 0: the target -1 is clamped, so the value reaches exactly 0 and
            // the flag clears.
            attackScrollBard.value = Mathf.Lerp(attackScrollBard.value, -1, Time.deltaTime * 10);
            defenseScrollBard.value = Mathf.Lerp(defenseScrollBard.value, -1, Time.deltaTime * 10);
            if (attackScrollBard.value == 0 && defenseScrollBard.value == 0)
            {
                needScrollToStart = false;
            }
        }
        #endregion

        #region Windows
        if (viewSetting)
        {
            // Each frame moves a fixed fraction of the remaining distance, so the window eases in
            // and slows near the backdrop. Lerp clamps t at 1, so a frame longer than 1/6 s snaps
            // the window into place.
            settingWindow.position = Vector3.Lerp(settingWindow.position, settingBackground.transform.position, Time.deltaTime * 6);
            settingBackground.color = Color.Lerp(settingBackground.color, new Color(0,0,0,0.6f), Time.deltaTime * 8);
        }
        else
        {
            settingWindow.position = Vector3.Lerp(settingWindow.position, settingStartPos.position, Time.deltaTime * 6);
            settingBackground.color = Color.Lerp(settingBackground.color, Color.clear, Time.deltaTime * 8);
            // The backdrop is deactivated only when the window is within 0.1 units of its start
            // point and alpha is below 0.05. The Vector2 conversion ignores z.
            if (Vector2.Distance(settingWindow.position, settingStartPos.position) < 0.1f)
            {
                if (settingBackground.color.a < 0.05f)
                {
                    settingBackground.gameObject.SetActive(false);
                }
            }
        }

        if (viewQuestion)
        {
            // The question and difficulty windows follow the same scheme with faster rates: 10 for
            // position and 12 for colour.
            questionWindow.position = Vector3.Lerp(questionWindow.position, questionBackground.transform.position, Time.deltaTime * 10);
            questionBackground.color = Color.Lerp(questionBackground.color, new Color(0, 0, 0, 0.6f), Time.deltaTime * 12);
        }
        else
        {
            questionWindow.position = Vector3.Lerp(questionWindow.position, questionStartPos.position, Time.deltaTime * 10);
            questionBackground.color = Color.Lerp(questionBackground.color, Color.clear, Time.deltaTime * 12);
            if (Vector2.Distance(questionWindow.position, questionStartPos.position) < 0.1f)
            {
                if (questionBackground.color.a < 0.05f)
                {
                    questionBackground.gameObject.SetActive(false);
                }
            }
        }

        if (viewQDifficulty)
        {
            qDifficultyWindow.position = Vector3.Lerp(qDifficultyWindow.position, qDifficultyBackground.transform.position, Time.deltaTime * 10);
            qDifficultyBackground.color = Color.Lerp(qDifficultyBackground.color, new Color(0, 0, 0, 0.6f), Time.deltaTime * 12);
        }
        else
        {
            qDifficultyWindow.position = Vector3.Lerp(qDifficultyWindow.position, qDifficultyStartPos.position, Time.deltaTime * 10);
            qDifficultyBackground.color = Color.Lerp(qDifficultyBackground.color, Color.clear, Time.deltaTime * 12);
            if (Vector2.Distance(qDifficultyWindow.position, qDifficultyStartPos.position) < 0.1f)
            {
                if (qDifficultyBackground.color.a < 0.05f)
                {
                    qDifficultyBackground.gameObject.SetActive(false);
                }
            }
        }
        #endregion
    }

    #region === Windows ===

    public void ViewSetting(bool on)
    {
        viewSetting = on;
        // Opening resets the window to its start point and makes the backdrop transparent before
        // activating it, so every opening animates from the same state. Closing leaves the
        // backdrop active for Update to fade and hide.
        if (on)
        {
            settingWindow.position = settingStartPos.position;
            settingBackground.color = Color.clear;
            settingBackground.gameObject.SetActive(true);
        }
        // The backdrop blocks clicks only while open, so during the closing fade the UI behind it
        // can already be clicked.
        settingBackground.raycastTarget = on;
    }

    public void ViewQuestion(bool on)
    {
        viewQuestion = on;
        if (on)
        {
            questionWindow.position = questionStartPos.position;
            questionBackground.color = Color.clear;
            questionBackground.gameObject.SetActive(true);
        }

        questionBackground.raycastTarget = on;
    }

    public void ViewQDifficulty(bool on)
    {
        viewQDifficulty = on;
        if(on)
        {
            qDifficultyWindow.position = qDifficultyStartPos.position;
            qDifficultyBackground.color = Color.clear;
            qDifficultyBackground.gameObject.SetActive(true);
        }

        qDifficultyBackground.raycastTarget = on;
    }

    public void RefreshSettingWindow(FighterManager fighter)
    {
        characterSettingNameText.text = LANRIDORLocalization.Instance.GetText(fighter.nameModel, 0);
        // The sprite covers the whole small profile texture, with a centred pivot and 100 pixels
        // per unit. A new Sprite is created on every refresh.
        Rect rect = new Rect(0, 0, fighter.character.profilePictureSmall.width, fighter.character.profilePictureSmall.height);
        characterSettingIcon.sprite = Sprite.Create(fighter.character.profilePictureSmall, rect, new Vector2(0.5f, 0.5f), 100);
        characterSettingClassText.text = fighter.fighterClass.ToString();
        characterSettingDescriptionText.text = fighter.description;
        // An age of -1 is shown as "Unknown".
        characterSettingAgeText.text = fighter.character.age == -1 ? "Unknown" : fighter.character.age.ToString();
        characterSettingWeightthText.text = fighter.character.gender.ToString();
        characterSettingGrowthText.text = fighter.character.height.ToString();
    }

    #endregion

    #region === Change Canvas ===

    public void SelectWindow(string dirName)
    {
        MainManager.Instance.extendedCompoments.audioManager.PlaySoundeffect(0);
        // Parsing ignores case. A name that is not a WindowDir member makes Enum.Parse throw
        // ArgumentException after the sound has already played.
        UiElement.WindowDir dir = (UiElement.WindowDir)System.Enum.Parse(typeof(UiElement.WindowDir), dirName, true);
        activeElement.AnimElement(dir);
        MainManager.Instance.extendedCompoments.menuManager.smoothCam = 0;
    }
    #endregion


    #region === Chapters ===

    public void ChangeFighterClassSetting(string fClass)
    {
        // Parsing ignores case and throws ArgumentException for an unknown name, leaving
        // fighterClassSetting unchanged and skipping the model change.
        fighterClassSetting = (FighterManager.FighterClass)System.Enum.Parse(typeof(FighterManager.FighterClass), fClass, true);
        MainManager.Instance.extendedCompoments.menuManager.ChangeModelSetting(0);
    }

    public void ViewActiveCards(bool on)
    {
        // Shows one list and hides the other, then reapplies the current cardLevel so that only
        // that level's cards stay visible in the newly shown list.
        foreach (CardUiInfo item in activeCards)
        {
            item.gameObject.SetActive(on);
        }
        foreach (CardUiInfo item in passiveCards)
        {
            item.gameObject.SetActive(!on);
        }
        isActiveCards = on;
        // ChangeLevel skips the lock check, so switching lists never shows blockedInfo.
        ChangeLevel(cardLevel.ToString());
    }

    public void ChangeLevelAttack(string levelName)
    {
        // Kept so a refused level can be rolled back, leaving the cards already on screen
        // unchanged.
        CardInfo.Level previousLevel = cardLevel;
        cardLevel = (CardInfo.Level)System.Enum.Parse(typeof(CardInfo.Level), levelName, true);
        // The array is read before the level test, so comlitedLevels needs an entry even for level
        // Common. Common is always open.
        if (MainManager.Instance.comlitedLevels[(int)cardLevel] || cardLevel <= CardInfo.Level.Common)
        {
            // Only the list currently showing is filtered: cards of the chosen level are enabled
            // and all others disabled, and the hidden list is left as it is.
            if (isActiveCards)
            {
                foreach (CardUiInfo item in activeCards)
                {
                    if (item.card.level != cardLevel)
                    {
                        item.gameObject.SetActive(false);
                    }
                    else
                    {
                        item.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                foreach (CardUiInfo item in passiveCards)
                {
                    if (item.card.level != cardLevel)
                    {
                        item.gameObject.SetActive(false);
                    }
                    else
                    {
                        item.gameObject.SetActive(true);
                    }
                }
            }
        }
        else
        {
            // Example: with Common showing, asking for a locked higher level enables blockedInfo
            // at that level's index, puts cardLevel back to Common and leaves the cards as they
            // were.
            blockedInfo[(int)cardLevel].SetActive(true);
            cardLevel = previousLevel;
        }
    }

    /// <summary>
    /// Filters the showing list without any lock check. ViewActiveCards passes
    /// cardLevel.ToString(), so the parse only round-trips the current level.
    /// </summary>
    void ChangeLevel(string levelName)
    {
        cardLevel = (CardInfo.Level)System.Enum.Parse(typeof(CardInfo.Level), levelName, true);
        if (isActiveCards)
        {
            foreach (CardUiInfo item in activeCards)
            {
                if (item.card.level != cardLevel)
                {
                    item.gameObject.SetActive(false);
                }
                else
                {
                    item.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            foreach (CardUiInfo item in passiveCards)
            {
                if (item.card.level != cardLevel)
                {
                    item.gameObject.SetActive(false);
                }
                else
                {
                    item.gameObject.SetActive(true);
                }
            }
        }
    }
    #endregion

    #region === ScrollMenu ===
    /// <summary>
    /// Only sets the flag, and Update does the scrolling. Passing false stops a scroll midway.
    /// </summary>
    public void ScrollToEnd(bool on)
    {
        needScrollToEnd = on;
    }
    public void ScrollToStart(bool on)
    {
        needScrollToStart = on;
    }
    #endregion

}
