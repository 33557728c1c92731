/*
 * Shows one card in a menu and, on request, opens an enlarged, non-interactive copy of it over a
 * dimmed overlay. ViewCardInfo(true) calls ClearCard to clone the card and strip its buttons,
 * triggers and window-specific parts. It then moves the clone onto the main canvas and sets
 * isView, and Update then eases the clone toward the canvas centre at double size while darkening
 * windowMenu. ViewCardInfo(false) clears the overlay and destroys the clone. The open card is
 * shared with windowMenu's CardCloseInfo through its card field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CardUiInfo : MonoBehaviour
{
    public enum Interactive
    {
        Active,
        Blocked

    }
    public enum Window
    {
        Shop,
        Alchemi,
        Inventory
    }
    public Interactive interactiveType;
    public Window windowSelect;
    public CardInfo card;
    public Image background;
    public Image abilityTypeImageBg;
    public Image abilityTypeImageIcon;
    public Image abilityUsingBg;
    public Image abilityIcon;
    public Image levelIcon;
    public Image levelColor;
    public Text abilityName;
    public Text levelText;
    public Text description;
    public GameObject buttonInfo;
    /// <summary>
    /// Set only by ViewCardInfo; while true, Update animates copyedCard every frame.
    /// </summary>
    private bool isView;
    private GameObject copyedCard;
    private float timePointDown;
    /// <summary>
    /// Target base for the zoom: ClearCard stores the clone's starting size here and Update grows
    /// the clone toward twice this value.
    /// </summary>
    public Vector2 startSizeDelta;
    // Update is called once per frame
    void Update()
    {
        if (isView)
        {
            // Lerp by Time.deltaTime * 10 closes a fixed share of the remaining gap each frame, so
            // the clone slows as it nears the canvas centre. At 60 fps that is about a sixth of
            // the distance per frame.
            copyedCard.transform.position = Vector2.Lerp(copyedCard.transform.position, copyedCard.transform.parent.position, Time.deltaTime * 10);
            // With centred anchors (set in ClearCard), sizeDelta is the visible size, so a 200x300
            // card eases toward 400x600.
            copyedCard.GetComponent<RectTransform>().sizeDelta = Vector2.Lerp(copyedCard.GetComponent<RectTransform>().sizeDelta, startSizeDelta * 2, Time.deltaTime * 10);
            MainManager.Instance.extendedCompoments.uiManager.windowMenu.color = Color.Lerp(MainManager.Instance.extendedCompoments.uiManager.windowMenu.color, new Color(0, 0, 0, 0.7f), Time.deltaTime * 8);
        }
    }
    public void ViewCardInfo(bool on)
    {
        if (on)
        {
            // The overlay becomes clickable and is given this card, so its CardCloseInfo can refer
            // back to the card that opened it.
            MainManager.Instance.extendedCompoments.uiManager.windowMenu.GetComponent<Button>().interactable = true;
            MainManager.Instance.extendedCompoments.uiManager.windowMenu.GetComponent<CardCloseInfo>().card = this;
            ClearCard();
        }
        else
        {
            // Destroy only takes effect at the end of the frame, so the lines below still act on
            // the clone before it is removed.
            MainManager.Instance.extendedCompoments.uiManager.windowMenu.color = Color.clear;
            Destroy(copyedCard);
        }
        // SetParent keeps world position, so localScale is reset to one and the position is set to
        // the original card's spot; Update then animates from there.
        copyedCard.transform.SetParent(MainManager.Instance.extendedCompoments.uiManager.mainCanvas.transform);
        copyedCard.transform.position = gameObject.transform.position;
        copyedCard.transform.localScale = Vector3.one;
        // The overlay blocks clicks to the menu behind it only while the card is open.
        MainManager.Instance.extendedCompoments.uiManager.windowMenu.raycastTarget = on;
        isView = on;
        timePointDown = 0;

    }
    public void SelectCard()
    {
        switch (windowSelect)
        {
            case Window.Inventory:
                break;
            case Window.Alchemi:
                break;
        }
    }
    public void ClearCard()
    {
        copyedCard = Instantiate(gameObject);
        // Instantiate copies this component as well, so the clone's own CardUiInfo gives access to
        // its labels and images.
        copyedCard.GetComponentInChildren<CardUiInfo>().description.text = copyedCard.GetComponent<CardUiInfo>().card.description;
        // Attack cards show their value in red and all others in green; the short description
        // replaces the full one set just above.
        if(card.abilityType == CardInfo.AbilityType.Attack)
        {
            // For example, a descriptionShort of "Deals %value% damage" with value 25 becomes
            // "Deals <color=red>25</color> damage" as rich text.
            copyedCard.GetComponentInChildren<CardUiInfo>().description.text = card.descriptionShort.Replace("%value%", "<color=red>" + card.value.ToString() + "</color>");
        }
        else
        {
            copyedCard.GetComponentInChildren<CardUiInfo>().description.text = card.descriptionShort.Replace("%value%", "<color=green>" + card.value.ToString() + "</color>");
        } 
        // Убираем Карточки, кнопки и лишние таргеты с клона карточки
        Destroy(copyedCard.GetComponent<CardUiInfo>());
        Destroy(copyedCard.GetComponent<Button>());
        Destroy(copyedCard.GetComponent<EventTrigger>());
        Destroy(copyedCard.GetComponentInChildren<Button>().gameObject);
        // The CardUiInfo destroyed above is still present until the frame ends, which is why this
        // line and the Blocked branch can still reach it.
        Destroy(copyedCard.GetComponentInChildren<CardUiInfo>().buttonInfo);
        foreach (Image copyedImage in copyedCard.GetComponentsInChildren<Image>())
        {
            // No image or text on the clone takes raycasts, so clicks pass through to the overlay.
            copyedImage.raycastTarget = false;
            if (copyedImage.GetComponent<Gradient>())
                Destroy(copyedImage.GetComponent<Gradient>());
        }
        foreach (Text copyedText in copyedCard.GetComponentsInChildren<Text>())
        {
            copyedText.raycastTarget = false;
        }
        copyedCard.GetComponent<RectTransform>().sizeDelta = gameObject.GetComponent<RectTransform>().sizeDelta;
        // Pinning both anchors to the centre makes sizeDelta equal the rect's actual size, which
        // the doubling in Update relies on.
        copyedCard.GetComponent<RectTransform>().anchorMax = Vector2.one * 0.5f;
        copyedCard.GetComponent<RectTransform>().anchorMin = Vector2.one * 0.5f;
        if(interactiveType == Interactive.Blocked)
        {
            // Multiplying a Color scales all four channels, alpha included; for example 0.2
            // becomes 0.6.
            copyedCard.GetComponentInChildren<CardUiInfo>().levelColor.color = copyedCard.GetComponentInChildren<CardUiInfo>().levelColor.color * 3f;
            copyedCard.GetComponentInChildren<CardUiInfo>().abilityIcon.color = copyedCard.GetComponentInChildren<CardUiInfo>().abilityIcon.color * 3f;
        }
        // The card must have a CardShopInfo child for Shop, or a CardAlchemiInfo child for Alchemi
        // and Inventory. Otherwise GetComponentInChildren returns null and the .gameObject access
        // throws.
        switch (windowSelect)
        {
            case Window.Shop:
                Destroy(copyedCard.GetComponentInChildren<CardShopInfo>().gameObject);
                break;
            case Window.Alchemi:
                Destroy(copyedCard.GetComponentInChildren<CardAlchemiInfo>().gameObject);
                break;
            case Window.Inventory:
                Destroy(copyedCard.GetComponentInChildren<CardAlchemiInfo>().gameObject);
                break;
        }
        // Recorded after the size copy above, so it equals the original card's size.
        startSizeDelta = copyedCard.GetComponent<RectTransform>().sizeDelta;
        
    }
}
