/*
 * Deck editor screen that fills a pool of cards from the persistent character list and rebuilds
 * the deck slots from saved choices. Enabling it re-shows the slots one frame apart, copies stats
 * into the pool, then rebuilds the deck. Change picks a slot and switches the UI to choosing mode,
 * and Select fills that slot from the pool, saves the choice and switches back. Select does
 * nothing until Change has set ID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DeckManager : MonoBehaviour
{
    public Card[] Deck_cards;
    public Card[] cards;
    public int ID;
    public Text AvgCostText;
    public GameObject[] changeBtns;
    public GameObject[] selectBtns;

    void OnEnable()
    {
        // -1 means no slot is chosen, so Select returns early.
        ID = -1;
        StartCoroutine(updateDeck());
    }

    public void Change(int x)
    {
        ID = x;

        foreach (var item in cards)
        {
            item.GetComponent<Button>().enabled = true;
        }

        
        foreach (var item in changeBtns)
        {
            item.SetActive(false);
        }

        
        // Only unlocked cards get a select button; selectBtns must not be longer than cards.
        for (int i = 0; i < selectBtns.Length; i++)
        {
            if (!cards[i].locked)
            {
                selectBtns[i].SetActive(true);
            }
        }

        foreach (var item in Deck_cards)
        {
            item.GetComponent<Outline>().effectColor = Color.cyan;
            item.GetComponent<Button>().enabled = false;
        }

        Deck_cards[ID].GetComponent<Outline>().effectColor = Color.yellow;
    }

    public void Select(int i)
    {
        if (ID < 0)
            return;

        foreach (var item in cards)
        {
            item.GetComponent<Button>().enabled = false;
        }


        for (int i2 = 0; i2 < selectBtns.Length; i2++)
        {
            selectBtns[i2].SetActive(false);
        }


        foreach (var item in changeBtns)
        {
            item.SetActive(true);
        }

        foreach (var item in Deck_cards)
        {
            item.GetComponent<Outline>().effectColor = Color.cyan;
            item.GetComponent<Button>().enabled = true;
        }

        // Copying hides the chosen pool card; UpdateCards re-shows all pool cards before re-hiding
        // the ones in use.
        CopyCard(Deck_cards[ID], cards[i]);

        // The saved key is the slot number, and the value is the pool index.
        PlayerPrefs.SetInt("DeckCard" + ID, i);
        PlayerPrefs.Save();

        Deck_cards[ID].GetComponent<Animator>().SetTrigger("zoom");

        UpdateCards();
    }

    IEnumerator updateDeck()
    {
        foreach (var item in Deck_cards)
        {
            item.GetComponent<Outline>().effectColor = Color.cyan;
            item.gameObject.SetActive(false);
        }

        foreach (var item in Deck_cards)
        {
            yield return new WaitForEndOfFrame();
            item.gameObject.SetActive(true);
        }

        yield return new WaitForEndOfFrame();

        // Pool cards beyond the character count keep whatever stats they already had.
        for (int i = 0; i < cards.Length; i++)
        {
            if (i < GameCharacters.instance.PlayerCharacters.Length)
            {
                cards[i].GetComponent<Stats>().copyStats(GameCharacters.instance.PlayerCharacters[i].GetComponent<Stats>());
                cards[i].UpdateInfo();
            }
        }

        UpdateCards();
    }

    private void CopyCard(Card a, Card b)
    {
        a.mstat.copyStats(b.mstat);
        b.gameObject.SetActive(false);
        a.UpdateInfo();
    }

    private void UpdateCards()
    {
        foreach (var item in cards)
        {
            item.gameObject.SetActive(true);
        }


        // A slot with no saved choice uses the pool card with its own index, so slot 2 defaults to
        // card 2.
        int[] usedCards = new int[Deck_cards.Length];
        int sumCost = 0;
        for(int i = 0; i < Deck_cards.Length; i++)
        {
            usedCards[i] = PlayerPrefs.GetInt("DeckCard" + i, i);
            CopyCard(Deck_cards[i], cards[usedCards[i]] );
            sumCost += cards[usedCards[i]].mstat.price;
        }

        // Integer division truncates: prices 3, 4, 4, 4 give 15 / 4 = 3. Deck_cards must not be
        // empty.
        int average = sumCost / Deck_cards.Length;

        AvgCostText.text = "" + average;
    }
}
