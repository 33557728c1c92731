/*
 * When its card is in the Active interactive state, SelectCard stores the card as the card
 * manager's combinedCard, puts three copies of cardObject into cardBoxes 0 to 2, and switches the
 * UI window; other states do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using BraroLia.Localization;

public class CardAlchemiInfo : MonoBehaviour
{
    public CardUiInfo cardInfo;
    public GameObject cardObject;
    public Text cardCountText;
    public Transform infoBox;

    public void SelectCard()
    {
        switch (cardInfo.interactiveType)
        {
            case CardUiInfo.Interactive.Active:
                MainManager.Instance.extendedCompoments.cardManager.combinedCard = cardInfo.card;
                // cardBoxes must hold at least three entries; each copy starts at this object's
                // position with unit scale.
                for (int i = 0; i < 3; i++)
                {
                    GameObject _card = Instantiate(cardObject);
                    _card.transform.SetParent(MainManager.Instance.extendedCompoments.cardManager.cardBoxes[i]);
                    _card.transform.position = gameObject.transform.position;
                    _card.transform.localScale = Vector3.one;
                    // Each copy drops its own CardAlchemiInfo object, so the copies cannot trigger
                    // this selection again.
                    Destroy(_card.GetComponentInChildren<CardAlchemiInfo>().gameObject);
                }
                MainManager.Instance.extendedCompoments.uiManager.SelectWindow("down");
                break;
            default:
                break;
        }
    }

}
