/*
 * Drives the menu's card and fighter screens from the shared MainManager state. GenerateCards
 * rebuilds one window's card objects from CardManager's lists, building each one with CreateCard,
 * and GenerateCharacterCardsSlot binds the selected fighter's slot widgets to its card arrays.
 * BuyCard and the SaveCharacter methods write money, owned card ids and slot contents into
 * campaign save cell 0, then save at once. selectedSlotId, selectedCardType and
 * selectedCardUsingType must be set before the Inventory window is built, because they filter its
 * cards and are handed to each CardInventery.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the menu's card lists (shop, fusion and a slot's inventory) and the selected fighter's card
/// slots, sells cards and saves the fighters' slots.
/// </summary>
public class MenuManager : MonoBehaviour
{
    [Header("Fighters")]
    public int selectedCharacterId;
    /// <summary>
    /// The fighter browsed in the setting window. ChangeModelSetting moves it without changing
    /// selectedCharacterId, which drives the slots and the inventory.
    /// </summary>
    public int selectedCharacterIdTemporarily;
    public List<FighterManager> playerFighters;
    public float smoothCam;

    [Header("Cards")]
    public GameObject cardPrefab;
    /// <summary>
    /// Indexed by the AbilityType value, as is abilityTypeIcon. The using arrays are indexed by
    /// UsingType and the level arrays by Level, so each array needs an entry for every value a card
    /// can hold.
    /// </summary>
    public Sprite[] abilityTypeBg;
    public Sprite[] abilityTypeIcon;
    public Sprite[] abilityUsingBg;
    public Color[] abilityUsing;
    public Color[] levelColor;
    public Sprite[] levelIcon;
    public Sprite[] levelCardBg;

    [Header("Slots")]
    public CardSlotSettingCharacter cardSlotSettingCharacter;
    /// <summary>
    /// The slot's index within its own group, as SetSlots numbers it. It is handed to CardInventery
    /// as cardId.
    /// </summary>
    public int selectedSlotId;
    public CardInfo.AbilityType selectedCardType;
    public CardInfo.UsingType selectedCardUsingType;

    private void Awake()
    {
        // The same fighters in the same order as MainManager's, since saves and maps keep their indices.
        playerFighters = MainManager.Instance.fighterInfos.fightersManagers.ToList();
        // Both ids start at the fighter stored in the save, so browsing begins from the selected
        // one.
        selectedCharacterId = selectedCharacterIdTemporarily = SaveManager.Instance.saveData.campainSaver[0].selectedCharacter;
    }

    /// <summary>
    /// Replaces the cards of a window (a CardUiInfo.Window value) with new ones from cardPrefab.
    /// </summary>
    public void GenerateCards(int window)
    {
        UiManager ui = MainManager.Instance.extendedCompoments.uiManager;
        CardManager cm = MainManager.Instance.extendedCompoments.cardManager;
        // A window value outside the three cases below changes nothing.
        switch ((CardUiInfo.Window)window)
        {
            case CardUiInfo.Window.Shop:
                foreach (CardUiInfo old in ui.activeCards.Concat(ui.passiveCards))
                {
                    Destroy(old.gameObject);
                }
                ui.activeCards.Clear();
                ui.passiveCards.Clear();
                foreach (CardInfo card in cm.cards)
                {
                    // Attack cards go under ui.attackCards, and every other ability type, Combine
                    // included, goes under ui.deffenseCards.
                    CardUiInfo ci = CreateCard(card, CardUiInfo.Window.Shop, card.abilityType == CardInfo.AbilityType.Attack ? ui.attackCards : ui.deffenseCards);
                    CardShopInfo shopInfo = ci.GetComponentInChildren<CardShopInfo>(true);
                    shopInfo.card = card;
                    shopInfo.gameObject.SetActive(true);
                    (card.usingType == CardInfo.UsingType.Active ? ui.activeCards : ui.passiveCards).Add(ci);
                }
                // Reapplies the stored tab choice to the rebuilt lists.
                ui.ViewActiveCards(ui.isActiveCards);
                break;
            case CardUiInfo.Window.Alchemi:
                foreach (GameObject old in cm.alchemiCardsObjects)
                {
                    Destroy(old);
                }
                cm.alchemiCardsObjects.Clear();
                // Distinct leaves one object per card kind even when playerCards holds several
                // copies; the copies show only in the count text from GetCountCard.
                cm.alchemiCards = cm.playerCards.Distinct().ToList();
                foreach (CardInfo card in cm.alchemiCards)
                {
                    CardUiInfo ci = CreateCard(card, CardUiInfo.Window.Alchemi, cm.alchemiGroupPlayerCards);
                    CardAlchemiInfo alchemiInfo = ci.GetComponentInChildren<CardAlchemiInfo>(true);
                    alchemiInfo.cardInfo = ci;
                    alchemiInfo.cardObject = ci.gameObject;
                    alchemiInfo.cardCountText.text = cm.GetCountCard(card).ToString();
                    alchemiInfo.gameObject.SetActive(true);
                    if (!cm.CheckCountCard(card))
                    {
                        // Too few copies to combine: blocked and dimmed; a preview multiplies it back by 3.
                        ci.interactiveType = CardUiInfo.Interactive.Blocked;
                        ci.levelColor.color = ci.levelColor.color * 0.3f;
                        ci.abilityIcon.color = ci.abilityIcon.color * 0.3f;
                    }
                    cm.alchemiCardsObjects.Add(ci.gameObject);
                }
                break;
            case CardUiInfo.Window.Inventory:
                foreach (GameObject old in cm.inventeryardsObjects)
                {
                    Destroy(old);
                }
                cm.inventeryardsObjects.Clear();
                // Only owned cards whose usingType and abilityType both equal the chosen slot's
                // are listed. A Combine slot therefore lists only Combine cards, unlike
                // GetRandomCardByLevel, where Combine matches any type.
                cm.inventeryCards = cm.playerCards.Distinct().Where(c => c.usingType == selectedCardUsingType && c.abilityType == selectedCardType).ToList();
                foreach (CardInfo card in cm.inventeryCards)
                {
                    CardUiInfo ci = CreateCard(card, CardUiInfo.Window.Inventory, cm.inventeryGroupPlayerCards);
                    // The inventory shows the fusion panel's count, but choosing goes through CardInventery.
                    CardAlchemiInfo countInfo = ci.GetComponentInChildren<CardAlchemiInfo>(true);
                    countInfo.cardCountText.text = cm.GetCountCard(card).ToString();
                    countInfo.GetComponent<Button>().interactable = false;
                    countInfo.gameObject.SetActive(true);
                    CardInventery inventery = ci.GetComponentInChildren<CardInventery>(true);
                    inventery.card = card;
                    // Uses the confirmed selectedCharacterId, not the fighter being browsed in the
                    // setting window.
                    inventery.fighter = playerFighters[selectedCharacterId];
                    inventery.aType = selectedCardType;
                    inventery.uType = selectedCardUsingType;
                    inventery.cardId = selectedSlotId;
                    inventery.gameObject.SetActive(true);
                    cm.inventeryardsObjects.Add(ci.gameObject);
                }
                break;
        }
    }

    /// <summary>
    /// Fills a card as AfterFight.GenerateCard does: sprites and colours by enum value, the ability's
    /// name and the value in the short description.
    /// </summary>
    private CardUiInfo CreateCard(CardInfo card, CardUiInfo.Window window, Transform parent)
    {
        GameObject cardObject = Instantiate(cardPrefab, parent);
        cardObject.name = card.name;
        CardUiInfo ci = cardObject.GetComponent<CardUiInfo>();
        ci.windowSelect = window;
        ci.card = card;
        // Makes a new sprite from the whole texture each time, with a centred pivot at 100 pixels
        // per unit.
        ci.abilityIcon.sprite = Sprite.Create(card.cardIcon, new Rect(0, 0, card.cardIcon.width, card.cardIcon.height), new Vector2(0.5f, 0.5f), 100f);
        ci.abilityTypeImageBg.sprite = abilityTypeBg[(int)card.abilityType];
        ci.abilityTypeImageIcon.sprite = abilityTypeIcon[(int)card.abilityType];
        ci.abilityUsingBg.sprite = abilityUsingBg[(int)card.usingType];
        ci.abilityIcon.color = abilityUsing[(int)card.usingType];
        ci.levelText.text = card.level.ToString();
        ci.levelColor.color = levelColor[(int)card.level];
        ci.levelIcon.sprite = levelIcon[(int)card.level];
        ci.background.sprite = levelCardBg[(int)card.level];
        bool attack = card.abilityType == CardInfo.AbilityType.Attack;
        if (card.usingType == CardInfo.UsingType.Passive)
        {
            // Only Attack cards read the attack ability fields; Defense and Combine cards both
            // show their defense ability's name.
            ci.abilityName.text = attack ? card.passiveAbilityAttack.ToString() : card.passiveAbilityDefense.ToString();
        }
        else
        {
            ci.abilityName.text = attack ? card.activeAbilityAttack.ToString() : card.activeAbilityDefense.ToString();
        }
        // For example, an Attack card with value 5 shows "<color=red>5</color>" where %value%
        // stood; any other type is green.
        ci.description.text = card.descriptionShort.Replace("%value%", (attack ? "<color=red>" : "<color=green>") + card.value.ToString() + "</color>");
        return ci;
    }

    /// <summary>
    /// The active panel holds the active attack slots, then the defense slots, then the combine slots.
    /// </summary>
    public void GenerateCharacterCardsSlot()
    {
        UiManager ui = MainManager.Instance.extendedCompoments.uiManager;
        FighterManager fighter = playerFighters[selectedCharacterId];
        SetSlots(ui.attackPanelCard.GetComponentsInChildren<CardSlotSettingCharacter>(true), 0, fighter.passiveCards.attackCards, CardInfo.AbilityType.Attack, CardInfo.UsingType.Passive);
        SetSlots(ui.defensePanelCard.GetComponentsInChildren<CardSlotSettingCharacter>(true), 0, fighter.passiveCards.defenseCards, CardInfo.AbilityType.Defense, CardInfo.UsingType.Passive);
        CardSlotSettingCharacter[] active = ui.activePanelCard.GetComponentsInChildren<CardSlotSettingCharacter>(true);
        // Each call returns where the next group starts. With 2 attack, 2 defense and 1 combine
        // cards, these fill slots 0–1, 2–3 and 4.
        int next = SetSlots(active, 0, fighter.activeCards.attackCards, CardInfo.AbilityType.Attack, CardInfo.UsingType.Active);
        next = SetSlots(active, next, fighter.activeCards.defenseCards, CardInfo.AbilityType.Defense, CardInfo.UsingType.Active);
        SetSlots(active, next, fighter.activeCards.combineCards, CardInfo.AbilityType.Combine, CardInfo.UsingType.Active);
    }

    private int SetSlots(CardSlotSettingCharacter[] slots, int first, CardInfo[] cards, CardInfo.AbilityType type, CardInfo.UsingType usingType)
    {
        // Stops at whichever runs out first; panel slots past the last card keep whatever they
        // showed before.
        for (int i = 0; i < cards.Length && first + i < slots.Length; i++)
        {
            CardSlotSettingCharacter slot = slots[first + i];
            // idSlot restarts at 0 for each group, so in the example above the first defense slot
            // has idSlot 0 but panel position 2.
            slot.idSlot = i;
            slot.abillityType = type;
            slot.usingType = usingType;
            if (cards[i] != null)
            {
                slot.SetCardInfo(cards[i]);
            }
            else
            {
                slot.SetEmpty();
            }
        }
        // Advances by the full array length even when slots ran out, so a later group starting
        // past the panel's end fills nothing.
        return first + cards.Length;
    }

    /// <summary>
    /// With too little money nothing changes.
    /// </summary>
    public void BuyCard(CardInfo card)
    {
        CardManager cm = MainManager.Instance.extendedCompoments.cardManager;
        SaveCell cell = SaveManager.Instance.saveData.campainSaver[0];
        // Equal money is enough: 100 buys a card priced 100 and leaves 0.
        if (MainManager.Instance.money >= card.price)
        {
            MainManager.Instance.money -= card.price;
            // The card goes to both the in-memory list and the saved id list, and the saved money
            // is set to match.
            cm.playerCards.Add(card);
            cell.money = MainManager.Instance.money;
            cell.playerCards.Add(cm.GetCardId(card));
            SaveManager.Instance.SaveData();
        }
    }

    public void SaveCharacterPassiveAttackCards(FighterManager fighter)
    {
        SaveCards(SaveManager.Instance.saveData.campainSaver[0].charactersPassiveAttackCards, fighter, fighter.passiveCards.attackCards);
    }

    public void SaveCharacterPassiveDefenseCards(FighterManager fighter)
    {
        SaveCards(SaveManager.Instance.saveData.campainSaver[0].charactersPassiveDefenseCards, fighter, fighter.passiveCards.defenseCards);
    }

    public void SaveCharacterActiveAttackCards(FighterManager fighter)
    {
        SaveCards(SaveManager.Instance.saveData.campainSaver[0].charactersActiveAttackCards, fighter, fighter.activeCards.attackCards);
    }

    public void SaveCharacterActiveDefenseCards(FighterManager fighter)
    {
        SaveCards(SaveManager.Instance.saveData.campainSaver[0].charactersActiveDefenseCards, fighter, fighter.activeCards.defenseCards);
    }

    public void SaveCharacterActiveCombineCards(FighterManager fighter)
    {
        SaveCards(SaveManager.Instance.saveData.campainSaver[0].charactersActiveCombineCards, fighter, fighter.activeCards.combineCards);
    }

    /// <summary>
    /// Card ids under the fighter's nameModel, -1 for an empty slot, as DataManager reads them back.
    /// </summary>
    private void SaveCards(Dictionary<string, int[]> saved, FighterManager fighter, CardInfo[] cards)
    {
        CardManager cm = MainManager.Instance.extendedCompoments.cardManager;
        // Overwrites the fighter's whole entry with one id per slot: [card, null] becomes [its id,
        // -1].
        saved[fighter.nameModel] = cards.Select(c => c == null ? -1 : cm.GetCardId(c)).ToArray();
        SaveManager.Instance.SaveData();
    }

    /// <summary>
    /// Shows a fighter of the setting window's class: 0 keeps the one shown if it is of that class
    /// (else the first), and a step moves among that class's fighters.
    /// </summary>
    public void ChangeModelSetting(int step)
    {
        UiManager ui = MainManager.Instance.extendedCompoments.uiManager;
        List<int> ids = Enumerable.Range(0, playerFighters.Count).Where(i => playerFighters[i].fighterClass == ui.fighterClassSetting).ToList();
        // A browsed fighter outside the class gives IndexOf -1, which becomes 0, so step 0 shows
        // the class's first fighter.
        int index = Mathf.Max(ids.IndexOf(selectedCharacterIdTemporarily), 0);
        // The double modulo wraps negative steps: with 3 fighters, index 0 and step -1, (-1 % 3 +
        // 3) % 3 = 2, which is the last one.
        selectedCharacterIdTemporarily = ids[((index + step) % ids.Count + ids.Count) % ids.Count];
        for (int i = 0; i < ui.modelsSetting.Count; i++)
        {
            // modelsSetting is indexed like playerFighters; only the browsed fighter's model stays
            // active.
            ui.modelsSetting[i].SetActive(i == selectedCharacterIdTemporarily);
        }
        ui.RefreshSettingWindow(playerFighters[selectedCharacterIdTemporarily]);
    }
}
