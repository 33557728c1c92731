/*
 * Drives one character card slot that has a fixed ability type and using type. SetCardInfo draws
 * the card's level color, the slot's type background and the card icon when the player owns the
 * card, and otherwise falls back to SetEmpty. OpenInventery records this slot and its types in
 * MenuManager. When isBought is set it then opens the named window and calls GenerateCards(2);
 * otherwise it shows the question view.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardSlotSettingCharacter : MonoBehaviour {
    public int idSlot;
    public CardInfo.AbilityType abillityType;
    public CardInfo.UsingType usingType;
    public Image slotFrame;
    public Color colorEmptySlot;
    public Color[] colorLevels;
    public Image abilityTypeImage;
    public Image abilityIcon;
    public bool isBought;

    public void SetCardInfo(CardInfo card)
    {
        // Ownership is checked by reference against playerCards, so any card the player does not
        // own is shown as an empty slot.
        if(MainManager.Instance.extendedCompoments.cardManager.playerCards.Contains(card))
        {
            //info of card
            GetComponent<Image>().color = colorLevels[(int)card.level];
            slotFrame.color = Color.white;
            // The type background follows the slot's own abillityType, not the card's.
            abilityTypeImage.sprite = MainManager.Instance.extendedCompoments.menuManager.abilityTypeBg[(int)abillityType];
            abilityTypeImage.enabled = true;

            //sprite icon
            Rect rect = new Rect(0, 0, card.cardIcon.width,
                    card.cardIcon.height);
            abilityIcon.sprite = Sprite.Create(card.cardIcon, rect, new Vector2(0.5f, 0.5f), 100.0f);
            abilityIcon.enabled = true;
            abilityIcon.color = MainManager.Instance.extendedCompoments.menuManager.abilityUsing[(int)card.usingType];

            //finaly
            isBought = true;
            LANRIDORFlurry.Instance.pSetEventNameKeyVal("Select Card " + usingType.ToString(), card.cardName, card.level.ToString());
        }
        else
        {
            SetEmpty();
        }
    }

    public void SetEmpty()
    {
        //empty picture
        GetComponent<Image>().color = colorEmptySlot;
        slotFrame.color = Color.white;
        abilityTypeImage.sprite = MainManager.Instance.extendedCompoments.menuManager.abilityTypeBg[(int)abillityType];
        abilityTypeImage.enabled = true;
        abilityIcon.enabled = false;
        // isBought is set to true here as well as for an owned card, so after either method
        // OpenInventery takes the window path.
        isBought = true;
    }

    public void OpenInventery(string dir)
    {
        MainManager mn = MainManager.Instance;
        if (isBought)
        {
            mn.extendedCompoments.menuManager.cardSlotSettingCharacter = this;
            mn.extendedCompoments.menuManager.selectedSlotId = idSlot;
            mn.extendedCompoments.uiManager.SelectWindow(dir);
            mn.extendedCompoments.menuManager.selectedCardType = abillityType;
            mn.extendedCompoments.menuManager.selectedCardUsingType = usingType;
            mn.extendedCompoments.menuManager.GenerateCards(2);
        }
        else
        {
            // Without isBought, only the selected types are recorded before the question view
            // opens.
            mn.extendedCompoments.menuManager.selectedCardType = abillityType;
            mn.extendedCompoments.menuManager.selectedCardUsingType = usingType;
            mn.extendedCompoments.uiManager.ViewQuestion(true);
        }
    }
}
