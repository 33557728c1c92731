/*
 * Start shows one spell button for each non-null entry in FightInventory.Instance.playerSpells and
 * hides the rest, setting each icon sprite. Each frame, Update reads player 1's gauge and, for the
 * first two spells in FightManager.playerSpells, compares it with FightManager.gaugeCoast to color
 * the icon and flag spellButtonIsActive.
 */
using UnityEngine;
using UnityEngine.UI;
using ControlFreak2;
public class BattleGui : MonoBehaviour {
	public GameObject[] spellButtons;
	public Image[] spellIcons;
	public TouchButtonSpriteAnimator[] spellTouchSprite;
	/// <summary>
	/// Set per frame for the first two slots only: true when the gauge covers the spell's cost.
	/// </summary>
	public bool[] spellButtonIsActive;

	public int count;

	public Color disabledColor;
	public Color attackColor;
	public Color defenseColor;

	public int[] gaugeCoast;

	private FightManager fm;
	private float gauge;

	// Use this for initialization
	void Start () {
		fm = FindObjectOfType<FightManager>();

		for (int i = 0; i < spellButtons.Length; i++) {
			// Slots beyond the spell count are hidden, as are slots whose spell is null.
			if (FightInventory.Instance.playerSpells.Count >= i + 1) {
				spellButtons [i].SetActive (FightInventory.Instance.playerSpells [i] != null);
				if (spellButtons [i].activeSelf) {
					spellIcons [i].sprite = Sprite.Create (FightInventory.Instance.playerSpells [i].cardIcon, new Rect (0.0f, 0.0f, FightInventory.Instance.playerSpells [i].cardIcon.width, FightInventory.Instance.playerSpells [i].cardIcon.height), new Vector2 (0.5f, 0.5f), 100.0F);
				}
			} else {
				spellButtons [i].SetActive (false);
			}
		}
	}



	void Update() {

		count = UFE.GetPlayer1 ().moves [0].attackMoves.Length;

		gauge = UFE.GetPlayer1 ().currentGaugePoints;
		if (fm.playerSpells.Count > 0 && fm.playerSpells [0] != null) {
			// Example: cost 50 with gauge 30 gives disabledColor and a half-transparent button; at
			// gauge 50 the icon takes attackColor, or defenseColor for any other type.
			if (fm.gaugeCoast[0] <= gauge) {
				spellIcons [0].color = (fm.playerSpells [0].abilityType == CardInfo.AbilityType.Attack) ? attackColor : defenseColor;
				spellIcons [0].transform.parent.GetComponent<TouchButtonSpriteAnimator> ().SetColor (Color.white);
				spellButtonIsActive [0] = true;
			} else {
				spellIcons [0].color = disabledColor;
				spellIcons [0].transform.parent.GetComponent<TouchButtonSpriteAnimator> ().SetColor (new Color(1, 1, 1, 0.5f));
				spellButtonIsActive [0] = false;
			}
		}

		if (fm.playerSpells.Count > 1 && fm.playerSpells [1] != null) {
			if (fm.gaugeCoast[1] <= gauge) {
				spellIcons [1].color = (fm.playerSpells [1].abilityType == CardInfo.AbilityType.Attack) ? attackColor : defenseColor;
				spellIcons [1].transform.parent.GetComponent<TouchButtonSpriteAnimator> ().SetColor (Color.white);
				spellButtonIsActive [1] = true;
			} else {
				spellIcons [1].color = disabledColor;
				spellIcons [1].transform.parent.GetComponent<TouchButtonSpriteAnimator> ().SetColor (new Color(1, 1, 1, 0.5f));
				spellButtonIsActive [1] = false;
			}
		}
	}
		

}
