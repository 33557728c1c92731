/*
 * Builds the post-battle screen in Start and updates the first campaign save slot:
 * FightManager.winFight picks a win or loss branch, each computing a money reward, moving the
 * battle index, lives or difficulty and filling the texts before the reward is added and saved. A
 * semi-boss or boss win also draws one enemy ability card, renders it via GenerateCard and
 * GenerateToShop and stores its id. A loss that spends the last life opens a timed extra-life
 * offer drained by Update; ExtraLife refights, CancelExtraLife (also the timeout) resets the run.
 * The buttons end the UFE match and load the next scene.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;
using BraroLia.Localization;

public class AfterFight : MonoBehaviour {

	public GlobalInfo globalInfo;

	public CardInfo card;
	public GameObject cardPrefab;
	public GameObject cardExplosion;
	public GameObject cardShine;
	public Transform cardParent;
	/// <summary>
	/// Sprite and color tables below are indexed by the int value of a CardInfo enum, so each must
	/// have at least as many entries as that enum: ability type 3, using type 2, level 5.
	/// </summary>
	[Header("For Generate Card")]
	public Sprite[] abilityTypeBg;
	public Sprite[] abilityTypeIcon;
	public Sprite[] abilityUsingBg;
	public Color[] abilityUsing;
	public Color[] levelColor;
	public Sprite[] levelIcon;
	public Sprite[] levelCardBg;

	[Header("ExtraLife")]
	[Scene]
	public string fightScene;
	[Scene]
	public string menuScene;
	public GameObject extraLife;
	public GameObject standardWindowAfterBattle;
	public RectTransform barTimerExtraLife;
	/// <summary>
	/// Set only when a loss spends the last life; while true, Update drains the extra-life timer
	/// bar.
	/// </summary>
	private bool canContinue;
	public float timeExtraLifeCurrent;
	public float timeExtraLifeMax;
	/// <summary>
	/// Full bar width, captured when the offer opens so Update can shrink the bar in proportion to
	/// the time left.
	/// </summary>
	private float barStarWidth;
	public GameObject btnMenu;
	public GameObject btnNext;
	public Image imageNextReplay;
	public Sprite replayIcon;

	[Header("Info After Fight")]
	public Text textRoundInfo;
	public Text textReward;
	public Text textEnemyStatus;
	public Text textIdBattle;
	public Text textLives;
	public Image EnemyIcon;

	public int reward;

	public int enemyBonus;

	public GameObject cardReward;

	// Use this for initialization
	void Start () {
		GBNHZshow.Instance.Show("battle");
		SaveCell saver = SaveManager.Instance.saveData.campainSaver[0];

		// Both branches read and write the same saver, so every change they make is persisted by
		// the single SaveData call at the end of Start.
		if (FindObjectOfType<FightManager>().winFight) {
			textRoundInfo.text = LANRIDORLocalization.Instance.GetText ("VICTORY");
			LANRIDORFlurry.Instance.pSetEventNameKeyVal ("VECTORY", "Difficulty: " + saver.activeDifficulty.ToString (), "Battle: " + saver.idBattle.ToString ());

			// Win bonus by enemy type: 0, 25 or 50; the loss branch uses half of these, 0, 12 or
			// 25.
			switch (FightInventory.Instance.enemyType)
			{
			case MapLocationInfo.EnemyType.Normal:
				enemyBonus = 0;
				break;
			case MapLocationInfo.EnemyType.SemiBoss:
				enemyBonus = 25;
				break;
			case MapLocationInfo.EnemyType.Boss:
				enemyBonus = 50;
				break;
			}		
			
			// Example: difficulty 2 against a Boss gives 100 + RoundToInt(2 * 0.25 * 100 = 50) +
			// 50 = 200.
			reward = 100 + Mathf.RoundToInt (saver.activeDifficulty * 0.25f * 100) + enemyBonus;
			textEnemyStatus.text = UFE.GetPlayer2 ().characterName.ToUpper () + " " + LANRIDORLocalization.Instance.GetText ("ISDEFEATED");
			EnemyIcon.sprite = Sprite.Create (UFE.GetPlayer2 ().profilePictureSmall, new Rect (0.0f, 0.0f, UFE.GetPlayer2 ().profilePictureSmall.width, UFE.GetPlayer2 ().profilePictureSmall.height), new Vector2 (0.5f, 0.5f), 100.0f);
			extraLife.SetActive (false);
			standardWindowAfterBattle.SetActive (true);

			// Only semi-boss and boss wins award a card, drawn uniformly from the enemy's
			// abilities (the int Random.Range excludes its upper bound).
			if (FindObjectOfType<FightInventory> ().enemyType != MapLocationInfo.EnemyType.Normal) {
				cardReward.SetActive (true);
			card = FindObjectOfType<FightManager> ().enemyAbilities [Random.Range (0, FindObjectOfType<FightManager> ().enemyAbilities.Count)];
				GenerateCard (FindObjectOfType<FightInventory> ().enemyType);
				saver.playerCards.Add (FightInventory.Instance.GetCardId (card));
			}

			// idBattle runs 0 to 9 for a ten-battle campaign; winning at 9 marks the difficulty
			// cleared, counts the clear, restarts at battle 0 and raises the difficulty up to a
			// cap of 4, leaving only a centered Menu button.
			if (saver.idBattle < 9) {
				saver.idBattle++;
			}
			else {
				btnMenu.transform.localPosition = new Vector3(0, btnMenu.transform.localPosition.y, 0);
				btnNext.SetActive(false);
				saver.compainComplited = true;
				saver.idBattle = 0;
				saver.endDifficulty[saver.activeDifficulty] = true;
				saver.countEndDifficulty[saver.activeDifficulty]++;
				if (saver.activeDifficulty < 4) {
					saver.activeDifficulty++;
				}
			}
		 
		} else {
			textEnemyStatus.text = UFE.GetPlayer1 ().characterName.ToUpper () + " " + LANRIDORLocalization.Instance.GetText ("ISDEFEATED");
			EnemyIcon.sprite = Sprite.Create (UFE.GetPlayer1 ().profilePictureSmall, new Rect (0.0f, 0.0f, UFE.GetPlayer1 ().profilePictureSmall.width, UFE.GetPlayer1 ().profilePictureSmall.height), new Vector2 (0.5f, 0.5f), 100.0f);
			textRoundInfo.text = LANRIDORLocalization.Instance.GetText ("LOSE");
			LANRIDORFlurry.Instance.pSetEventNameKeyVal ("LOSE", "Difficulty: " + saver.activeDifficulty.ToString (), "Battle: " + saver.idBattle.ToString ());

			switch (FightInventory.Instance.enemyType) {
			case MapLocationInfo.EnemyType.Normal:
				enemyBonus = 0;
				break;
			case MapLocationInfo.EnemyType.SemiBoss:
				enemyBonus = 12;
				break;
			case MapLocationInfo.EnemyType.Boss:
				enemyBonus = 25;
				break;
			}		

			// Example: difficulty 4 against a Boss gives 25 + RoundToInt(4 * 0.25 * 25 = 25) + 25
			// = 75.
			reward = 25 + Mathf.RoundToInt (saver.activeDifficulty * 0.25f * 25) + enemyBonus;
			saver.difficultyLivesCurrent [saver.activeDifficulty]--;
			// Lives reaching exactly -1 means the last life was just spent, so the timed
			// extra-life offer opens.
			if (saver.difficultyLivesCurrent[saver.activeDifficulty] == -1) {
				canContinue = true;
				extraLife.SetActive(true);
				standardWindowAfterBattle.SetActive(false);
				barStarWidth = barTimerExtraLife.sizeDelta.x;
				timeExtraLifeCurrent = timeExtraLifeMax;


			}
			else if (saver.difficultyLivesCurrent[saver.activeDifficulty] <= -2) {
				btnMenu.transform.localPosition = new Vector3(0, btnMenu.transform.localPosition.y, 0);
				btnNext.SetActive(false);
				extraLife.SetActive(false);
				standardWindowAfterBattle.SetActive(true);
				saver.idBattle = 0;
				saver.difficultyLivesCurrent[saver.activeDifficulty] = saver.difficultyLivesStart[saver.activeDifficulty];
			}
			else {
					// Lives remain: idBattle was not advanced, so Next shows the replay icon and
					// _buttonNestStage loads the same battle again.
					imageNextReplay.sprite = replayIcon;
				extraLife.SetActive(false);
				standardWindowAfterBattle.SetActive(true);
			}

		}

		// The level shown is idBattle after the changes above, so winning battle index 3 shows
		// 4/10; once the campaign is complete, both texts are replaced.
		textIdBattle.text = saver.compainComplited ? LANRIDORLocalization.Instance.GetText("CAMPAINGPASSED") : LANRIDORLocalization.Instance.GetText("LEVEL") + " " + saver.idBattle.ToString () + "/10";
		textLives.text = saver.compainComplited ? string.Empty : LANRIDORLocalization.Instance.GetText("LIVES") + " " + saver.difficultyLivesCurrent[saver.activeDifficulty].ToString ();
		textReward.text = LANRIDORLocalization.Instance.GetText("REWARD") + " " + reward.ToString ();
		saver.money += reward;
		SaveManager.Instance.SaveData ();
	}

	void Update() {
		if (canContinue) {
			timeExtraLifeCurrent -= Time.deltaTime;
			// Width scales with the fraction of time left, e.g. 5 of 10 seconds on a 300-unit bar
			// gives 150.
			barTimerExtraLife.sizeDelta = new Vector2 (barStarWidth * (timeExtraLifeCurrent / timeExtraLifeMax), barTimerExtraLife.sizeDelta.y);
			if (timeExtraLifeCurrent <= 0) {
				CancelExtraLife ();
			}
		}
	}
	/// <summary>
	/// Like every scene-leaving handler here, it sets the Fading alpha to 1 and calls UFE.EndGame
	/// before loading a scene.
	/// </summary>
	public void ExtraLife() {
		FindObjectOfType<Fading>().alpha = 1;
		UFE.EndGame ();
		LANRIDORFlurry.Instance.pSetEventStr ("GET EXTRA LIFE");
		// A loss keeps the battle index, so the same battle is fought again.
		SaveManager.Instance.SaveData ();
		SceneManager.LoadScene (fightScene);
	}

	/// <summary>
	/// On timeout or refusal, lives for the active difficulty are refilled and the battle index
	/// returns to 0 before saving and loading the menu.
	/// </summary>
	public void CancelExtraLife() {
		FindObjectOfType<Fading>().alpha = 1;
		UFE.EndGame ();
		SceneManager.UnloadSceneAsync (SceneManager.GetActiveScene());
		SaveManager.Instance.saveData.campainSaver [0].difficultyLivesCurrent [SaveManager.Instance.saveData.campainSaver [0].activeDifficulty] = SaveManager.Instance.saveData.campainSaver [0].difficultyLivesStart [SaveManager.Instance.saveData.campainSaver [0].activeDifficulty];
		SaveManager.Instance.saveData.campainSaver [0].idBattle = 0;
		SaveManager.Instance.SaveData ();
		SceneManager.LoadScene (menuScene);
	}

	public void _buttonToMainMenu() {
		FindObjectOfType<Fading>().alpha = 1;
		UFE.EndGame ();
		SceneManager.UnloadSceneAsync (SceneManager.GetActiveScene());
		SceneManager.LoadScene (menuScene);
	}

	/// <summary>
	/// The next enemy, its type and the player-2 character come from the save tables indexed
	/// [activeDifficulty, idBattle]; the enemy's cards are generated before the fight scene loads.
	/// </summary>
	public void _buttonNestStage() {
		FindObjectOfType<Fading>().alpha = 1;
		UFE.EndGame ();
		SaveCell saver = SaveManager.Instance.saveData.campainSaver [0];
		if (saver.idBattle < 10) {
			FightInventory.Instance.enemy = FightInventory.Instance.fighterManagers[saver.enemyesFighters[saver.activeDifficulty, saver.idBattle]];
			FightInventory.Instance.enemyType = (MapLocationInfo.EnemyType)saver.enemyesType[saver.activeDifficulty, saver.idBattle];
			globalInfo.p2CharStorage = FightInventory.Instance.enemy.character;
			FightInventory.Instance.GenerateEnemeysCards (FightInventory.Instance.enemyType, saver.activeDifficulty);
			SceneManager.LoadScene (fightScene);
		}
		else {
			saver.compainComplited = true;
			saver.idBattle = 0;
			saver.endDifficulty[saver.activeDifficulty] = true;
			saver.countEndDifficulty[saver.activeDifficulty]++;
			if (saver.activeDifficulty < 4) {
				saver.activeDifficulty++;
			}
			SceneManager.LoadScene(menuScene);
		}
	}

	/// <summary>
	/// Card visuals are looked up by casting abilityType, usingType and level to int; the explosion
	/// effect is instantiated as a child of the new card.
	/// </summary>
	private void GenerateCard(MapLocationInfo.EnemyType enemyType) {
		GameObject _cardUi = Instantiate (cardPrefab);
		CardUiInfo _cardInfo = _cardUi.GetComponent<CardUiInfo> ();
		_cardInfo.windowSelect = CardUiInfo.Window.Shop;
		GameObject cardExpl = Instantiate (cardExplosion, _cardUi.transform);
		_cardInfo.card = card;
		_cardInfo.abilityIcon.sprite = Sprite.Create (_cardInfo.card.cardIcon, new Rect (0.0f, 0.0f, _cardInfo.card.cardIcon.width, _cardInfo.card.cardIcon.height), new Vector2 (0.5f, 0.5f), 100.0F);
		_cardInfo.abilityTypeImageBg.sprite = abilityTypeBg [(int)_cardInfo.card.abilityType];
		_cardInfo.abilityTypeImageIcon.sprite = abilityTypeIcon [(int)_cardInfo.card.abilityType];
		_cardInfo.abilityUsingBg.sprite = abilityUsingBg [(int)_cardInfo.card.usingType];
		_cardInfo.abilityIcon.color = abilityUsing [(int)_cardInfo.card.usingType];
		_cardInfo.levelText.text = _cardInfo.card.level.ToString();
		_cardInfo.levelColor.color = levelColor [(int)_cardInfo.card.level];
		_cardInfo.levelIcon.sprite = levelIcon [(int)_cardInfo.card.level];
		_cardInfo.background.sprite = levelCardBg [(int)_cardInfo.card.level];
		_cardInfo.buttonInfo.SetActive (false);				
		GenerateToShop (_cardUi, _cardInfo);
		LANRIDORFlurry.Instance.pSetEventNameKeyVal ("Reward Card For Defeated " + enemyType, card.cardName, card.level.ToString());
	}

	private void GenerateToShop(GameObject cardUi, CardUiInfo cardUiInfo) {
		// Scale is reset after reparenting so the card keeps its prefab size under cardParent.
		cardUi.transform.SetParent (cardParent);
		cardUi.transform.localScale = Vector3.one;

		// Any type other than Attack, including Combine, takes the defense branch; only the color
		// of the %value% tag differs, red for attack and green otherwise.
		if (cardUiInfo.card.abilityType == CardInfo.AbilityType.Attack) {
			if (cardUiInfo.card.usingType == CardInfo.UsingType.Passive) {
				cardUiInfo.abilityName.text = cardUiInfo.card.passiveAbilityAttack.ToString ();
			} else {
				cardUiInfo.abilityName.text = cardUiInfo.card.activeAbilityAttack.ToString ();
			}
			cardUiInfo.description.text = cardUiInfo.card.descriptionShort.Replace("%value%", "<color=red>" + cardUiInfo.card.value.ToString() + "</color>");
		} else { 
			if (cardUiInfo.card.usingType == CardInfo.UsingType.Passive) {
				cardUiInfo.abilityName.text = cardUiInfo.card.passiveAbilityDefense.ToString ();
			} else {
				cardUiInfo.abilityName.text = cardUiInfo.card.activeAbilityDefense.ToString ();
			}
			cardUiInfo.description.text = cardUiInfo.card.descriptionShort.Replace("%value%", "<color=green>" + cardUiInfo.card.value.ToString() + "</color>");
		}
	}
		
}
