/*
 * Pushes the current language's texts and the tuning values held by GoogleSheetVariables into the
 * fighters, cards and round announcements that MainManager holds. UpdateLocalization walks each
 * FighterManager, then each CardInfo of the CardManager, then slot 0 of GlobalInfo.languages,
 * looking up every text through LANRIDORLocalization by key. MainManager calls it from its Awake,
 * so these values are in place before MainManager.Start hands the fighters to FightInventory.
 */
using TMPro;
using UnityEngine;
using BraroLia.Localization;
using UnityEngine.UI;

public class LocalizationUpdate : MonoBehaviour
{
    public MainManager mainManager;
    public CardManager cardManager;

    public GlobalInfo globalInfo;

    public GameObject languagesPanel;

    private void Awake()
    {
        // The language picker is shown only when there is more than one language to choose from;
        // with one language or none it stays hidden.
        languagesPanel.SetActive(LANRIDORLocalization.Instance.languages.Count > 1);
    }

    public void UpdateLocalization()
    {
        // Keys follow one scheme: the fighter's nameModel gives the name, and nameModel plus INFO
        // gives the description. Health, gauge and price come from the same shared defaults, so
        // every fighter ends up with equal values for them.
        foreach (FighterManager fighterManager in mainManager.fighterInfos.fightersManagers)
        {
            fighterManager.description = LANRIDORLocalization.Instance.GetText(fighterManager.nameModel + "INFO");
            fighterManager.character.characterName = LANRIDORLocalization.Instance.GetText(fighterManager.nameModel);

            // Меняем HP
            fighterManager.character.lifePoints = GoogleSheetVariables.Instance._googleSheetCharacterDefault.HEALTH;

            // Меняем Gauge
            fighterManager.character.maxGaugePoints = GoogleSheetVariables.Instance._googleSheetCharacterDefault.GAUGE;

            // Меняем цену на чела
            fighterManager.priceModel = GoogleSheetVariables.Instance._googleSheetShopCharacter.CHARACTER;

        }

        // FightInventory's cards field is assigned from CardManager's field ahead of the per-card
        // updates below.
        FightInventory.Instance.cards = cardManager.cards;

        foreach (CardInfo card in cardManager.cards)
        {

            // The full and the short description both take the same text, looked up under the card
            // code plus INFO, while the name uses the bare code.
            card.description = card.descriptionShort = LANRIDORLocalization.Instance.GetText(card.CardLocalCode + "INFO"); 

            card.cardName = LANRIDORLocalization.Instance.GetText(card.CardLocalCode);

            // Меняем цену на карту
            switch (card.usingType)
            {
                // The card level cast to int is the index into the ACTIVE or PASSIVE price table,
                // so each table needs an entry for every level in use; a usingType other than
                // these two keeps its previous price.
                case CardInfo.UsingType.Active:
                    card.price = GoogleSheetVariables.Instance._googleSheetShopItems.ACTIVE[(int)card.level];
                    break;
                case CardInfo.UsingType.Passive:
                    card.price = GoogleSheetVariables.Instance._googleSheetShopItems.PASSIVE[(int)card.level];
                    break;
            }

            // Each listed code gets its base value from _googleSheetCardValues multiplied by
            // (level + 1): a base of 10 gives 10 at level 0 and 30 at level 2. A code not listed
            // here keeps the value it already had.
            switch (card.CardLocalCode)
            {
                case "CARD_HEAL": card.value = GoogleSheetVariables.Instance._googleSheetCardValues.CARD_HEAL * ((int)card.level + 1); break;
                case "CARD_REGEN": card.value = GoogleSheetVariables.Instance._googleSheetCardValues.CARD_REGEN * ((int)card.level + 1); break;
                case "CARD_SHIELD": card.value = GoogleSheetVariables.Instance._googleSheetCardValues.CARD_SHIELD * ((int)card.level + 1); break;
                case "CARD_THORNS": card.value = GoogleSheetVariables.Instance._googleSheetCardValues.CARD_THORNS * ((int)card.level + 1); break;
                case "CARD_BLOCK": card.value = GoogleSheetVariables.Instance._googleSheetCardValues.CARD_BLOCK * ((int)card.level + 1); break;
                case "CARD_VAMPIRIC": card.value = GoogleSheetVariables.Instance._googleSheetCardValues.CARD_VAMPIRIC * ((int)card.level + 1); break;
                case "CARD_BEAM": card.value = GoogleSheetVariables.Instance._googleSheetCardValues.CARD_BEAM * ((int)card.level + 1); break;
                case "CARD_BOLT": card.value = GoogleSheetVariables.Instance._googleSheetCardValues.CARD_BOLT * ((int)card.level + 1); break;
                case "CARD_STRIKE": card.value = GoogleSheetVariables.Instance._googleSheetCardValues.CARD_STRIKE * ((int)card.level + 1); break;
                case "CARD_WEAPONSTRIKE": card.value = GoogleSheetVariables.Instance._googleSheetCardValues.CARD_WEAPONSTRIKE * ((int)card.level + 1); break;
                case "CARD_BURST": card.value = GoogleSheetVariables.Instance._googleSheetCardValues.CARD_BURST * ((int)card.level + 1); break;
                case "CARD_CRITICALCHANCE": card.value = GoogleSheetVariables.Instance._googleSheetCardValues.CARD_CRITICALCHANCE * ((int)card.level + 1); break;
                case "CARD_DAMAGE": card.value = GoogleSheetVariables.Instance._googleSheetCardValues.CARD_DAMAGE * ((int)card.level + 1); break;
                case "CARD_DODGE": card.value = GoogleSheetVariables.Instance._googleSheetCardValues.CARD_DODGE * ((int)card.level + 1); break;
                case "CARD_HEALTH": card.value = GoogleSheetVariables.Instance._googleSheetCardValues.CARD_HEALTH * ((int)card.level + 1); break;
                case "CARD_REGENERATION": card.value = GoogleSheetVariables.Instance._googleSheetCardValues.CARD_REGENERATION * ((int)card.level + 1); break;
            }
        }

        // Only the first entry of globalInfo.languages is rewritten, so slot 0 holds the current
        // language's announcement texts, and any other entries are left as they were.
        globalInfo.languages[0].round = LANRIDORLocalization.Instance.GetText("ROUND");
        globalInfo.languages[0].finalRound = LANRIDORLocalization.Instance.GetText("FINALROUND");
        globalInfo.languages[0].fight = LANRIDORLocalization.Instance.GetText("FIGHT");
        globalInfo.languages[0].firstHit = LANRIDORLocalization.Instance.GetText("FIRSTHIT");
        globalInfo.languages[0].perfect = LANRIDORLocalization.Instance.GetText("PERFECT");
        globalInfo.languages[0].ko = LANRIDORLocalization.Instance.GetText("KO");
        globalInfo.languages[0].timeOver = LANRIDORLocalization.Instance.GetText("TIMEOVER");
        globalInfo.languages[0].victory = LANRIDORLocalization.Instance.GetText("CHARACTER_VICTORY");
        globalInfo.languages[0].combo = LANRIDORLocalization.Instance.GetText("COMBO");
    }
}
