/*
 * Shop entry for one card: on enable it shows the card's price and owned count, and BuyCard hands
 * the purchase to MenuManager and then refreshes the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardShopInfo : MonoBehaviour
{

    public CardInfo card;
    public Text cardPriceText, cardCountText;

    public void BuyCard()
    {
        MainManager.Instance.extendedCompoments.menuManager.BuyCard(card);
        cardCountText.text = MainManager.Instance.extendedCompoments.cardManager.GetCountCard(card).ToString();
    }

    void OnEnable()
    {
        cardCountText.text = MainManager.Instance.extendedCompoments.cardManager.GetCountCard(card).ToString();
        cardPriceText.text = card.price.ToString();
    }

}
