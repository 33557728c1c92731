/*
 * CloseInfo hides the info view of the linked CardUiInfo.
 */
using UnityEngine;

public class CardCloseInfo : MonoBehaviour {

	public CardUiInfo card;

	public void CloseInfo() 
	{
		card.ViewCardInfo (false);
	}
}
