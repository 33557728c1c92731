/*
 * Runs the card upgrade ("alchemi") flow and answers card-count and random-card queries for other
 * menus. Combine spends half the selected card's price and removes up to three owned copies. It
 * also clears the card from the selected fighter's passive slot array that matches its ability
 * type, adds the next-level catalogue card to playerCards and the save data, then sets doAlchemi.
 * Update moves the cards from cardBoxes toward windowMenu and reveals the new card through the
 * cardMask fill with particles. After delay seconds it destroys the old card objects and sets
 * cardAway, so the new card flies upward and is destroyed; SkipCombining jumps ahead by filling
 * the mask and zeroing the delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public class CardManager : MonoBehaviour
{
    [Header("Alchemi")]
    public bool needSameCardsToCombine;
    /// <summary>
    /// Minimum copies CheckCountCard requires; Combine itself removes at most three copies whatever
    /// this value is.
    /// </summary>
    public int cardToCombine;
    public GameObject alchemiInfo;
    public Transform alchemiGroupPlayerCards;
    public Transform inventeryGroupPlayerCards;
    /// <summary>
    /// Slots holding the cards chosen for combining; Combine expects every box to contain a
    /// CardUiInfo and moves each one under windowMenu.
    /// </summary>
    public Transform[] cardBoxes;
    /// <summary>
    /// Set by Combine and cleared by Update once the reveal ends; while true, Update drives the
    /// merge animation every frame.
    /// </summary>
    public bool doAlchemi;
    public GameObject alchemiParticles;
    public GameObject alchemiCombinedParticles;
    public GameObject alchemiExplParticles;
    /// <summary>
    /// Filled image that reveals the new card; its fillAmount runs from 0 to 1 and also gives the
    /// travelling particle's position along its path.
    /// </summary>
    public Image cardMask;
    /// <summary>
    /// Card objects taken out of cardBoxes by Combine; they are destroyed and the list cleared when
    /// the reveal ends.
    /// </summary>
    List<Transform> alchemiCardsCombininig = new List<Transform>();
    GameObject particle;
    GameObject pCombined;
    GameObject pExpl;
    /// <summary>
    /// Size of the first combining card, recorded by Combine; the cards grow toward 1.5 times it
    /// and the new card later shrinks toward it divided by 1.5.
    /// </summary>
    Vector2 sizeDeltaCard;
    public Transform startPosParticle;
    public Transform endPosParticle;
    /// <summary>
    /// Catalogue card shown in the reveal, set at the end of Combine.
    /// </summary>
    CardInfo resultCard;
    /// <summary>
    /// True while the revealed card flies off the top of the canvas.
    /// </summary>
    bool cardAway;
    GameObject newCardObject;
    public GameObject buttonSkipCombining;
    /// <summary>
    /// Seconds to wait after the mask is full before the final burst; Combine sets 2 and
    /// SkipCombining sets 0.
    /// </summary>
    float delay;
    /// <summary>
    /// Keeps the combined-particle effect to a single instance per reveal; reset when the reveal
    /// ends.
    /// </summary>
    bool createOnce;

    [Header("Card Lists")]
    public CardInfo[] cards;
    /// <summary>
    /// Owned cards, one entry per copy, so counts are made by counting duplicate references.
    /// </summary>
    public List<CardInfo> playerCards;
    public List<CardInfo> alchemiCards;
    public List<CardInfo> inventeryCards;
    public List<GameObject> alchemiCardsObjects;
    public List<GameObject> inventeryardsObjects;
    /// <summary>
    /// Card chosen for combining; Update shows the half-price label only while it is set.
    /// </summary>
    public CardInfo combinedCard;
    public Text priceCombine;

    /// <summary>
    /// Each frame updates the combine price label, then animates the merge while doAlchemi is set
    /// and the departing card while cardAway is set.
    /// </summary>
    void Update()
    {
        // combinedCard converts to bool, so the price label's parent is shown only while a card is
        // selected.
        priceCombine.transform.parent.gameObject.SetActive(combinedCard);
        if (combinedCard)
        {
            // Example: a price of 150 shows 75, and a price of 75 gives 37.5, which RoundToInt
            // turns into 38.
            priceCombine.text = Mathf.RoundToInt(combinedCard.price / 2f).ToString();
        }
        if (doAlchemi)
        {
            foreach (Transform t in alchemiCardsCombininig)
            {
                // Each card covers a fraction of the remaining gap (4 × deltaTime) every frame, so
                // it only gets close; CheckDistance snaps it into place.
                t.position = Vector3.Lerp(t.position, MainManager.Instance.extendedCompoments.uiManager.windowMenu.transform.position, Time.deltaTime * 4);
                t.GetComponent<RectTransform>().sizeDelta = Vector3.Lerp(t.GetComponent<RectTransform>().sizeDelta, sizeDeltaCard * 1.5f, Time.deltaTime * 3);

                // Fades the overlay toward black at 70 percent opacity while the cards move in.
                MainManager.Instance.extendedCompoments.uiManager.windowMenu.color = Color.Lerp(MainManager.Instance.extendedCompoments.uiManager.windowMenu.color, new Color(0, 0, 0, 0.7f), Time.deltaTime * 8);
            }

            // The reveal starts only after every card is within 0.1 units of its parent,
            // windowMenu.
            if (CheckDistance())
            {
                // The mask is still hidden on the first frame after the cards arrive, so this
                // block runs once per reveal: it plays the sound, spawns the travelling particle
                // and builds the new card inside the mask.
                if (!cardMask.gameObject.activeInHierarchy)
                {
                    MainManager.Instance.extendedCompoments.audioManager.GetComponent<AudioSource>().clip = MainManager.Instance.extendedCompoments.audioManager.soundsEffects[1];
                    MainManager.Instance.extendedCompoments.audioManager.GetComponent<AudioSource>().Play();
                    particle = Instantiate(alchemiParticles);
                    particle.transform.position = startPosParticle.position;
                    particle.transform.SetParent(MainManager.Instance.extendedCompoments.uiManager.mainCanvas.transform);
                    particle.transform.localScale = Vector3.one;
                    cardMask.gameObject.SetActive(true);
                    // The mask takes the size of the first card, and the new card then takes the
                    // mask's size.
                    cardMask.GetComponent<RectTransform>().sizeDelta = alchemiCardsCombininig[0].GetComponent<RectTransform>().sizeDelta;

                    //NEW CARD
                    MenuManager mm = MainManager.Instance.extendedCompoments.menuManager;
                    // Builds a display card for resultCard, choosing sprites and colors from
                    // MenuManager's arrays by the card's ability type, using type and level as
                    // indexes.
                    GameObject newCard = Instantiate(mm.cardPrefab);
                    CardUiInfo ci = newCard.GetComponent<CardUiInfo>();
                    ci.windowSelect = CardUiInfo.Window.Alchemi;
                    newCard.name += resultCard.cardName;
                    ci.card = resultCard;
                    // The sprite covers the whole cardIcon texture, with its pivot at the centre
                    // and 100 pixels per unit.
                    Rect rect = new Rect(0, 0, ci.card.cardIcon.width,
                    ci.card.cardIcon.height);
                    ci.abilityIcon.sprite = Sprite.Create(ci.card.cardIcon, rect, new Vector2(0.5f, 0.5f), 100f);
                    ci.abilityTypeImageBg.sprite = mm.abilityTypeBg[(int)ci.card.abilityType];
                    ci.abilityTypeImageIcon.sprite = mm.abilityTypeIcon[(int)ci.card.abilityType];
                    ci.abilityUsingBg.sprite = mm.abilityUsingBg[(int)ci.card.usingType];
                    ci.abilityIcon.color = mm.abilityUsing[(int)ci.card.usingType];
                    ci.levelText.text = ci.card.level.ToString();
                    ci.levelColor.color = mm.levelColor[(int)ci.card.level];
                    ci.levelIcon.sprite = mm.levelIcon[(int)ci.card.level];
                    ci.background.sprite = mm.levelCardBg[(int)ci.card.level];
                    newCard.transform.SetParent(cardMask.transform);
                    newCard.GetComponent<RectTransform>().sizeDelta = cardMask.GetComponent<RectTransform>().sizeDelta;
                    newCard.transform.localScale = Vector3.one;
                    newCard.transform.position = cardMask.transform.position;
                    Destroy(ci.buttonInfo);
                    // The ability name comes from the attack or defense enum matching the using
                    // type, and %value% in the short description is replaced by the value, red for
                    // attack and green otherwise.
                    if (ci.card.abilityType == CardInfo.AbilityType.Attack)
                    {
                        if (ci.card.usingType == CardInfo.UsingType.Passive)
                        {
                            ci.abilityName.text = ci.card.passiveAbilityAttack.ToString();
                        }
                        else
                        {
                            ci.abilityName.text = ci.card.activeAbilityAttack.ToString();
                        }
                        ci.description.text = ci.card.descriptionShort.Replace("%value%", "<color=red>" + ci.card.value.ToString() + "</color>");
                    }
                    else
                    {
                        if (ci.card.usingType == CardInfo.UsingType.Passive)
                        {
                            ci.abilityName.text = ci.card.passiveAbilityDefense.ToString();
                        }
                        else
                        {
                            ci.abilityName.text = ci.card.activeAbilityDefense.ToString();
                        }
                        ci.description.text = ci.card.descriptionShort.Replace("%value%", "<color=green>" + ci.card.value.ToString() + "</color>");
                    }
                    // Kept so later frames can attach particles to the card and move it away after
                    // the reveal.
                    newCardObject = newCard;
                }
                // The fill rises by deltaTime/2.5 each frame, so a full reveal takes 2.5 seconds;
                // at 60 fps each frame adds about 0.0067.
                cardMask.fillAmount += Time.deltaTime / 2.5f;
                if (particle)
                    particle.transform.position = Vector2.Lerp(startPosParticle.position, endPosParticle.position, cardMask.fillAmount);
                // Image clamps fillAmount at 1, so this stays true on every later frame until the
                // mask is reset to 0.
                if (cardMask.fillAmount >= 1)
                {
                    if (!createOnce)
                    {
                        // The travelling particle is only hidden here; it is destroyed together
                        // with the burst.
                        if (particle != null)
                        {
                            particle.SetActive(false);
                        }
                        pCombined = Instantiate(alchemiCombinedParticles);
                        pCombined.transform.SetParent(newCardObject.transform);
                        pCombined.transform.localScale = Vector3.one;
                        pCombined.transform.localPosition = Vector3.zero;
                        createOnce = true;
                    }

                    // With delay at 2, the combined effect shows for about two seconds before the
                    // burst; after SkipCombining this fires on the next frame.
                    delay -= Time.deltaTime;
                    if (delay <= 0)
                    {
                        MainManager.Instance.extendedCompoments.audioManager.GetComponent<AudioSource>().Stop();
                        MainManager.Instance.extendedCompoments.audioManager.PlaySoundeffect(2);
                        pExpl = Instantiate(alchemiExplParticles);
                        pExpl.transform.SetParent(newCardObject.transform);
                        pExpl.transform.localScale = Vector3.one;
                        pExpl.transform.localPosition = Vector3.zero;
                        Destroy(pExpl, 1);
                        Destroy(particle);
                        Destroy(pCombined);
                        // Only the on-screen card objects are destroyed here; the owned entries
                        // were already removed in Combine.
                        foreach (Transform t in alchemiCardsCombininig)
                        {
                            Destroy(t.gameObject);
                        }
                        alchemiCardsCombininig.Clear();
                        // Returns windowMenu to transparent and non-blocking, undoing what Combine
                        // set before the animation.
                        MainManager.Instance.extendedCompoments.uiManager.windowMenu.color = Color.clear;
                        MainManager.Instance.extendedCompoments.uiManager.windowMenu.raycastTarget = false;
                        MainManager.Instance.extendedCompoments.uiManager.windowMenu.GetComponent<Button>().interactable = true;
                        doAlchemi = false;
                        // cardAway now animates newCardObject, and the mask image and its Mask are
                        // disabled so the card is drawn unclipped while it leaves.
                        cardAway = true;
                        cardMask.GetComponent<Mask>().enabled = false;
                        cardMask.enabled = false;
                        buttonSkipCombining.SetActive(false);
                        // Clearing combinedCard hides the price label and blocks another Combine
                        // until a card is chosen again.
                        combinedCard = null;
                        createOnce = false;
                    }
                }
            }
        }
        if (cardAway)
        {
            // Rises 600 units per second while shrinking toward two thirds of sizeDeltaCard.
            newCardObject.transform.position = new Vector2(newCardObject.transform.position.x, newCardObject.transform.position.y + Time.deltaTime * 600);
            newCardObject.GetComponent<RectTransform>().sizeDelta = Vector3.Lerp(newCardObject.GetComponent<RectTransform>().sizeDelta, sizeDeltaCard / 1.5f, Time.deltaTime * 2);
            // Once the card is above the canvas height plus its own height, it is destroyed, and
            // the mask is re-enabled, hidden and emptied for the next reveal.
            if (newCardObject.transform.position.y > MainManager.Instance.extendedCompoments.uiManager.mainCanvas.GetComponent<RectTransform>().sizeDelta.y + newCardObject.GetComponent<RectTransform>().sizeDelta.y)
            {
                Destroy(newCardObject);
                cardAway = false;
                cardMask.GetComponent<Mask>().enabled = true;
                cardMask.enabled = true;
                cardMask.gameObject.SetActive(false);
                cardMask.fillAmount = 0;
            }
        }
    }

    /// <summary>
    /// Returns true only when every combining card is within 0.1 units of its parent. Cards are
    /// checked in order and each close one is snapped into place until the first that is not close;
    /// an empty list returns false.
    /// </summary>
    bool CheckDistance()
    {
        bool b = false;
        foreach (Transform t in alchemiCardsCombininig)
        {
            b = Vector2.Distance(t.position, t.transform.parent.position) < 0.1f;
            if (b)
            {
                t.position = t.transform.parent.position;
            }
            else
            {
                break;
            }
        }
        return b;
    }

    /// <summary>
    /// Counts copies of card in playerCards by reference; a card that is not owned gives 0.
    /// </summary>
    public int GetCountCard(CardInfo card)
    {
        int a = 0;
        foreach (CardInfo c in playerCards)
        {
            if (c == card) a++;
        }
        return a;
    }
    /// <summary>
    /// The same count over any list; Combine uses it on a fighter's slot arrays.
    /// </summary>
    public int GetCountCard(CardInfo card, List<CardInfo> cardList)
    {
        int a = 0;
        foreach (CardInfo c in cardList)
        {
            if (c == card) a++;
        }
        return a;
    }
    /// <summary>
    /// True only when needSameCardsToCombine is set and enough copies are owned; for example, with
    /// 3 required and 2 owned it returns false.
    /// </summary>
    public bool CheckCountCard(CardInfo card)
    {
        bool enough = false;
        if (needSameCardsToCombine)
        {
            enough = GetCountCard(card) >= cardToCombine;
        }
        return enough;
    }

    /// <summary>
    /// Destroys the first CardUiInfo object found under each box and clears combinedCard, so the
    /// price label hides on the next frame.
    /// </summary>
    public void ClearCardAlchemiPanels()
    {
        foreach (Transform t in cardBoxes)
        {
            if (t.GetComponentInChildren<CardUiInfo>() != null)
            {
                Destroy(t.GetComponentInChildren<CardUiInfo>().gameObject);
            }
        }
        combinedCard = null;
    }

    public void Combine()
    {
        // Money is checked against the unrounded half price, but the rounded amount is taken off.
        // An Epic card has no next level, so it is not combined.
        if (combinedCard && combinedCard.level < CardInfo.Level.Epic && MainManager.Instance.money >= combinedCard.price / 2f)
        {
            GBNHZshow.Instance.Show("card");
            MainManager.Instance.money -= Mathf.RoundToInt(combinedCard.price / 2f);
            SaveManager.Instance.saveData.campainSaver[0].money = MainManager.Instance.money;
            // Starts the two-second wait that Update counts down once the reveal fill is complete.
            delay = 2;
            int i = 0;
            // Removes up to three owned copies of the card, one per pass, saving after each one.
            // Every copy found counts toward the three; the loop ends when no copy is left.
            while (playerCards.Count > 0 && i < 3 && GetCountCard(combinedCard) > 0)
            {
                // Removing inside foreach works only because break leaves the loop straight away;
                // continuing the enumeration after Remove would throw.
                foreach (CardInfo c in playerCards)
                {
                    if (c == combinedCard)
                    {
                        playerCards.Remove(c);
                        // The save list holds catalogue indexes, so the id from GetCardId is
                        // removed; List.Remove drops only the first matching entry.
                        SaveManager.Instance.saveData.campainSaver[0].playerCards.Remove(GetCardId(c));
                        SaveManager.Instance.SaveData();
                        i++;
                        break;
                    }
                }

            }

            //delete combined card in character slots
            MenuManager mm = MainManager.Instance.extendedCompoments.menuManager;
            int clearedAttackCopies = 0;
            // The copies are counted once before the loop, so the while loop stops after clearing
            // exactly that many; with 0 copies it never runs.
            int attackCopies = GetCountCard(combinedCard, mm.playerFighters[mm.selectedCharacterId].passiveCards.attackCards.ToList());
            if (combinedCard.abilityType == CardInfo.AbilityType.Attack)
            {
                while (clearedAttackCopies < attackCopies)
                {
                    // Matching slots are set to null rather than removed, so the array keeps its
                    // length.
                    for (int j = 0; j < mm.playerFighters[mm.selectedCharacterId].passiveCards.attackCards.Length; j++)
                    {
                        if (mm.playerFighters[mm.selectedCharacterId].passiveCards.attackCards[j] == combinedCard)
                        {
                            mm.playerFighters[mm.selectedCharacterId].passiveCards.attackCards[j] = null;
                            clearedAttackCopies++;
                            if (clearedAttackCopies >= attackCopies) break;
                        }
                    }
                }
            }
            int clearedDefenseCopies = 0;
            // Same counting and clearing as above, applied to the passive defense slots when the
            // card is a defense card.
            int defenseCopies = GetCountCard(combinedCard, mm.playerFighters[mm.selectedCharacterId].passiveCards.defenseCards.ToList());
            if (combinedCard.abilityType == CardInfo.AbilityType.Defense)
            {
                while (clearedDefenseCopies < defenseCopies)
                {
                    for (int j = 0; j < mm.playerFighters[mm.selectedCharacterId].passiveCards.defenseCards.Length; j++)
                    {
                        if (mm.playerFighters[mm.selectedCharacterId].passiveCards.defenseCards[j] == combinedCard)
                        {
                            mm.playerFighters[mm.selectedCharacterId].passiveCards.defenseCards[j] = null;
                            clearedDefenseCopies++;
                            if (clearedDefenseCopies >= defenseCopies) break;
                        }
                    }
                }
            }

            // Every box must hold a CardUiInfo; each one is moved under windowMenu, and Update
            // then draws them toward that parent's position.
            for (int i3 = 0; i3 < cardBoxes.Length; i3++)
            {
                alchemiCardsCombininig.Add(cardBoxes[i3].GetComponentInChildren<CardUiInfo>().transform);
                cardBoxes[i3].GetComponentInChildren<CardUiInfo>().transform.SetParent(MainManager.Instance.extendedCompoments.uiManager.windowMenu.transform);
            }
            // The first card's size becomes the reference for the grow and shrink animations.
            sizeDeltaCard = alchemiCardsCombininig[0].GetComponent<RectTransform>().sizeDelta;
            // windowMenu catches raycasts while its button is disabled, so clicks on the menu do
            // nothing during the animation.
            MainManager.Instance.extendedCompoments.uiManager.windowMenu.raycastTarget = true;
            MainManager.Instance.extendedCompoments.uiManager.windowMenu.GetComponent<Button>().interactable = false;
            //copy and upgrade card
            CardInfo newCard = CopyComponent(combinedCard);
            newCard.level = (CardInfo.Level)((int)newCard.level + 1);

            int number = 0;
            // Only the first match in the catalogue is granted. Each card below Epic needs its next
            // level there: with no match, number stays 0 and cards[0] is shown.
            for (int i2 = 0; i2 < cards.Length; i2++)
            {
                // A match needs the same level, ability type and using type, plus the same ability
                // enum for that combination; the other ability enums are not compared.
                if (newCard.level == cards[i2].level)
                {
                    if (newCard.abilityType == CardInfo.AbilityType.Attack && cards[i2].abilityType == CardInfo.AbilityType.Attack)
                    {
                        if (newCard.usingType == CardInfo.UsingType.Passive && cards[i2].usingType == CardInfo.UsingType.Passive)
                        {
                            if (cards[i2].passiveAbilityAttack == newCard.passiveAbilityAttack)
                            {
                                // On a match the catalogue card is granted, stored by its
                                // catalogue index, and the matching slot group of every fighter is
                                // saved before the save is written.
                                newCard = cards[i2];
                                playerCards.Add(cards[i2]);
                                SaveManager.Instance.saveData.campainSaver[0].playerCards.Add(GetCardId(cards[i2]));
                                foreach (FighterManager fm in MainManager.Instance.extendedCompoments.menuManager.playerFighters)
                                {
                                    MainManager.Instance.extendedCompoments.menuManager.SaveCharacterPassiveAttackCards(fm);
                                }
                                SaveManager.Instance.SaveData();
                                number = i2;
                                break;
                            }
                        }
                        else if (newCard.usingType == CardInfo.UsingType.Active && cards[i2].usingType == CardInfo.UsingType.Active)
                        {
                            if (cards[i2].activeAbilityAttack == newCard.activeAbilityAttack)
                            {
                                newCard = cards[i2];
                                playerCards.Add(cards[i2]);
                                SaveManager.Instance.saveData.campainSaver[0].playerCards.Add(GetCardId(cards[i2]));
                                foreach (FighterManager fm in MainManager.Instance.extendedCompoments.menuManager.playerFighters)
                                {
                                    MainManager.Instance.extendedCompoments.menuManager.SaveCharacterActiveAttackCards(fm);
                                }
                                SaveManager.Instance.SaveData();
                                number = i2;
                                break;
                            }
                        }
                    }
                    else if (newCard.abilityType == CardInfo.AbilityType.Defense && cards[i2].abilityType == CardInfo.AbilityType.Defense)
                    {
                        if (newCard.usingType == CardInfo.UsingType.Passive && cards[i2].usingType == CardInfo.UsingType.Passive)
                        {
                            if (cards[i2].passiveAbilityDefense == newCard.passiveAbilityDefense)
                            {
                                newCard = cards[i2];
                                playerCards.Add(cards[i2]);
                                SaveManager.Instance.saveData.campainSaver[0].playerCards.Add(GetCardId(cards[i2]));
                                foreach (FighterManager fm in MainManager.Instance.extendedCompoments.menuManager.playerFighters)
                                {
                                    MainManager.Instance.extendedCompoments.menuManager.SaveCharacterPassiveDefenseCards(fm);
                                }
                                SaveManager.Instance.SaveData();
                                number = i2;
                                break;
                            }
                        }
                        else if (newCard.usingType == CardInfo.UsingType.Active && cards[i2].usingType == CardInfo.UsingType.Active)
                        {
                            if (cards[i2].activeAbilityDefense == newCard.activeAbilityDefense)
                            {
                                newCard = cards[i2];
                                playerCards.Add(cards[i2]);
                                SaveManager.Instance.saveData.campainSaver[0].playerCards.Add(GetCardId(cards[i2]));
                                foreach (FighterManager fm in MainManager.Instance.extendedCompoments.menuManager.playerFighters)
                                {
                                    MainManager.Instance.extendedCompoments.menuManager.SaveCharacterActiveDefenseCards(fm);
                                }
                                SaveManager.Instance.SaveData();
                                number = i2;
                                break;
                            }
                        }
                    }
                }
            }
            // resultCard always comes from the catalogue, not from the copy newCard.
            resultCard = cards[number];
            doAlchemi = true;
            buttonSkipCombining.SetActive(true);
            // Sends a "Combine Card" event with the result card's name and level.
            LANRIDORFlurry.Instance.pSetEventNameKeyVal("Combine Card", resultCard.cardName, resultCard.level.ToString());
            SaveManager.Instance.SaveData();
        }
    }

    /// <summary>
    /// Jumps the reveal to its end: the cards snap to their parents so CheckDistance passes, and
    /// with a full mask and zero delay the next Update runs the remaining sequence in one frame.
    /// </summary>
    public void SkipCombining()
    {
        cardMask.fillAmount = 1;
        delay = 0;
        foreach (Transform t in alchemiCardsCombininig)
        {
            t.position = t.transform.parent.position;
        }
    }

    /// <summary>
    /// Creates a new instance of the runtime type through its parameterless constructor, then
    /// copies every public instance field and every writable public property except name;
    /// reference-typed values end up shared by both objects.
    /// </summary>
    T CopyComponent<T>(T original)
    {
        // Copied fields can be restricted with BindingFlags
        Type type = original.GetType();
        var copy = (T)Activator.CreateInstance(type);

        FieldInfo[] fi = type.GetFields();
        foreach (FieldInfo f in fi)
        {
            if (f.IsStatic) continue;
            f.SetValue(copy, f.GetValue(original));
        }

        PropertyInfo[] pi = type.GetProperties();
        foreach (PropertyInfo p in pi)
        {
            if (!p.CanWrite || p.Name == "name") continue;
            p.SetValue(copy, p.GetValue(original, null), null);
        }
        return copy;
    }

    /// <summary>
    /// Returns card's index in the catalogue; a card that is not in cards also returns 0, the same
    /// as cards[0].
    /// </summary>
    public int GetCardId(CardInfo card)
    {
        int i = 0;
        for (int j = 0; j < cards.Length; j++)
        {
            if (card == cards[j])
            {
                i = j;
                break;
            }
        }
        return i;
    }

    /// <summary>
    /// About a quarter of the time (roll over 75) only a Passive card qualifies, otherwise an Active
    /// one; the roll is made again for each card. If nothing qualifies, indexing the empty list
    /// throws.
    /// </summary>
    public CardInfo GetRandomCardByLevel(CardInfo.Level level)
    {
        List<CardInfo> card = new List<CardInfo>();

        foreach (CardInfo c in cards)
        {
            // A roll is made for every catalogue card, including those of other levels.
            int i = UnityEngine.Random.Range(0, 100);
            if (c.level == level)
            {
                if (c.usingType == (i > 75 ? CardInfo.UsingType.Passive : CardInfo.UsingType.Active))
                {
                    card.Add(c);
                }
            }
        }
        return card[UnityEngine.Random.Range(0, card.Count)];
    }
    /// <summary>
    /// Picks uniformly among cards of the given level whose using type matches a fresh roll per
    /// card (under 75 Active, otherwise Passive) and, unless type is Combine, whose ability type
    /// equals type; if none qualify, indexing the empty list throws.
    /// </summary>
    public CardInfo GetRandomCardByLevel(CardInfo.Level level, CardInfo.AbilityType type, bool onlyPassive, bool onlyActive = false)
    {
        List<CardInfo> card = new List<CardInfo>();
        foreach (CardInfo c in cards)
        {
            int i = UnityEngine.Random.Range(0, 100);
            // onlyPassive forces the roll to 100, which selects Passive. onlyActive is applied
            // afterwards, forces 0 (Active) and takes priority.
            i = onlyPassive ? 100 : i;
            i = onlyActive ? 0 : i;
            if (type == CardInfo.AbilityType.Combine)
            {
                if (c.level == level)
                {
                    if (c.usingType == (i < 75 ? CardInfo.UsingType.Active : CardInfo.UsingType.Passive))
                    {
                        card.Add(c);
                    }
                }
            }
            else
            {
                if (c.level == level && c.abilityType == type)
                {
                    if (c.usingType == (i < 75 ? CardInfo.UsingType.Active : CardInfo.UsingType.Passive))
                    {
                        card.Add(c);
                    }
                }
            }
        }
        return card[UnityEngine.Random.Range(0, card.Count)];
    }
}
