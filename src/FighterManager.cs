using UnityEngine;

/// <summary>
/// A fighter's data asset: its engine character, texts, price, class and card slots.
/// </summary>
public class FighterManager : ScriptableObject
{
    public enum FighterClass { Assasin, Warrior, Bodyguard }

    /// <summary>
    /// One group of card slots; an empty slot holds null.
    /// </summary>
    [System.Serializable]
    public class CardSlots
    {
        public CardInfo[] attackCards = new CardInfo[0];
        public CardInfo[] defenseCards = new CardInfo[0];
        public CardInfo[] combineCards = new CardInfo[0];
    }

    public CharacterInfo character;
    public string nameModel;
    public string description;
    public int priceModel;
    public FighterClass fighterClass;
    public CardSlots passiveCards = new CardSlots();
    public CardSlots activeCards = new CardSlots();
}
