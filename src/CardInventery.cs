/*
 * SelectCard puts card into slot cardId of the fighter only when the slot's expected ability and
 * using type (aType, uType) both match the card. Each match writes the matching passive or active
 * attack, defense or combine array, closes the window, rebuilds the character card slots and saves
 * that same category. Any mismatch does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using BraroLia.Localization;

public class CardInventery : MonoBehaviour {

	public CardInfo card;
	public FighterManager fighter;
	public CardInfo.AbilityType aType;
	public CardInfo.UsingType uType;
	public int cardId;
   
	public void SelectCard()
	{
		if (aType == CardInfo.AbilityType.Attack && card.abilityType == CardInfo.AbilityType.Attack) 
		{
			if (uType == CardInfo.UsingType.Passive && card.usingType == CardInfo.UsingType.Passive) 
			{
				// cardId must be within the bounds of the target array; the slot is replaced, not
				// appended.
				fighter.passiveCards.attackCards [cardId] = card;
				MainManager.Instance.extendedCompoments.uiManager.SelectWindow ("down");
				// Slots are rebuilt before saving, so the UI reflects the new card even when the
				// save call runs afterwards.
				MainManager.Instance.extendedCompoments.menuManager.GenerateCharacterCardsSlot ();

				MainManager.Instance.extendedCompoments.menuManager.SaveCharacterPassiveAttackCards (fighter);
			} 
			else if (uType == CardInfo.UsingType.Active && card.usingType == CardInfo.UsingType.Active) 
			{
				fighter.activeCards.attackCards [cardId] = card;
				MainManager.Instance.extendedCompoments.uiManager.SelectWindow ("down");
				MainManager.Instance.extendedCompoments.menuManager.GenerateCharacterCardsSlot ();

				MainManager.Instance.extendedCompoments.menuManager.SaveCharacterActiveAttackCards (fighter);
			}
		} 
		else if (aType == CardInfo.AbilityType.Defense && card.abilityType == CardInfo.AbilityType.Defense) 
		{
			if (uType == CardInfo.UsingType.Passive && card.usingType == CardInfo.UsingType.Passive) 
			{
				fighter.passiveCards.defenseCards [cardId] = card;
				MainManager.Instance.extendedCompoments.uiManager.SelectWindow ("down");
				MainManager.Instance.extendedCompoments.menuManager.GenerateCharacterCardsSlot ();

				MainManager.Instance.extendedCompoments.menuManager.SaveCharacterPassiveDefenseCards (fighter);
			}
			else if (uType == CardInfo.UsingType.Active && card.usingType == CardInfo.UsingType.Active) 
			{
				fighter.activeCards.defenseCards [cardId] = card;
				MainManager.Instance.extendedCompoments.uiManager.SelectWindow ("down");
				MainManager.Instance.extendedCompoments.menuManager.GenerateCharacterCardsSlot ();

				MainManager.Instance.extendedCompoments.menuManager.SaveCharacterActiveDefenseCards (fighter);
			}
		}
		else if (aType == CardInfo.AbilityType.Combine && card.abilityType == CardInfo.AbilityType.Combine && uType == CardInfo.UsingType.Active && card.usingType == CardInfo.UsingType.Active) 
		{
			fighter.activeCards.combineCards [cardId] = card;
			MainManager.Instance.extendedCompoments.uiManager.SelectWindow ("down");
			MainManager.Instance.extendedCompoments.menuManager.GenerateCharacterCardsSlot ();

			MainManager.Instance.extendedCompoments.menuManager.SaveCharacterActiveCombineCards (fighter);
		}
	}
}
