/*
 * Card asset data. The explicit enum values of UsingType, AbilityType and Level serve as indices
 * into the sprite and color arrays of AfterFight, so reordering them changes which visuals a card
 * gets. usingType and abilityType pick which of the four ability enums names the card, and value
 * replaces %value% in descriptionShort.
 */
using UnityEngine;

public class CardInfo : ScriptableObject
{
	public string cardName;
	public string CardLocalCode;
	public Texture2D cardIcon;
	public FighterManager.FighterClass fighterClass;

	public UsingType usingType;
	public enum UsingType
	{ Active = 0, Passive = 1 }

	public AbilityType abilityType;
	public enum AbilityType
    { Attack = 0, Defense = 1, Combine = 2 }

	public Level level;
	public enum Level
	{ Common = 0, Uncommon = 1, Rare = 2, Heroic = 3, Epic = 4 }

	public int burstPrice;

	public float startValue;
	public float step;
	public float value;

	public int price;


	public string descriptionShort;
	public string description;
	public ValueUpgrade valueUpgrade;
	public enum ValueUpgrade
	{ Multiple = 0, Plus = 1 }
	public PassiveAbilityDefense passiveAbilityDefense;
	public enum PassiveAbilityDefense
	{ Health = 0, Dodge = 1, Regeneration = 2 }
	public PassiveAbilityAttack passiveAbilityAttack;
	public enum PassiveAbilityAttack
	{ Damage = 0, CriticalChance = 1, Burst = 2 }
	public ActiveAbilityDefense activeAbilityDefense;
	public enum ActiveAbilityDefense
	{ Heal = 0, Regen = 1, Shield = 2, Thorns = 3, Block = 4 }
	public ActiveAbilityAttack activeAbilityAttack;
	public enum ActiveAbilityAttack
	{ Strike = 0 ,WeaponStrike = 1, Bolt = 2, Beam = 3, Vampiric = 4 }

	public MoveInfo moveActiveCard;
}
