/*
 * Drives a character browser. Start copies each character's Stats from GameCharacters into the
 * matching card, and after 0.2 s shows card 0. Id is the shared selection: ShowInfo, NextCard and
 * PreCard change it and call UpdateInfo. UpdateInfo redraws the labels, outlines, stat bars and
 * shown model for that card, then restarts the fillBar coroutine that animates card progress.
 * UnLock spends stored coins to buy the selected locked card and redraws the view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CharacterView : MonoBehaviour
{

    public Card[] cards;
    public int CardsNeeded = 1;
    public Image AvatarImg;
    public Text CardNameText;
    public Text HealthText;
    public Text SpeedText;
    public Text DamageText;
    public Text RangeText;
    public Text LevelText;
    public Image FillBar;
    public Text RemainingCardsText;
    public int Id;
    public Scrollbar sc;
    public Text coinText;
    public Text priceText;
    [Space(10)]
    public Text CostText;
    public Image HealthFillBar;
    public Image DmgFillBar;
    public Image RangeFillBar;
    public Image SpeedFillBar;
    public GameObject Hint;
    public GameObject BuyBtn;
    public GameObject Loading;
    public GameObject CardUnlocked;
    public GameObject InsufficentCoins;
    public GameObject[] Characters;
    void Awake()
    {

    }
    void Start()
    {
        for (int i = 0; i < cards.Length; i++)
        {
            // Only indexes present in both arrays are copied; extra cards keep their own Stats.
            if (i < GameCharacters.instance.PlayerCharacters.Length)
            {
                cards[i].GetComponent<Stats>().copyStats(GameCharacters.instance.PlayerCharacters[i].GetComponent<Stats>());
                cards[i].UpdateInfo();
            }

        }
        StartCoroutine(showCards());
        UpdateCoins();
    }
    public void UpdateCoins()
    {
        coinText.text = "" + PlayerPrefs.GetInt("Coins", 0);
    }
    IEnumerator showCards()
    {
        Id = 0;
        yield return new WaitForSeconds(0.2f);
        UpdateInfo();
    }
    public void ShowInfo(int id)
    {

        Id = id;
        BGM.instance.BtnClickSFX();
        UpdateInfo();
    }
    public void NextCard()
    {
        Id++;
        Id = Mathf.Clamp(Id, 0, cards.Length - 1);
        // The position is Id over the card count, so with 5 cards the last card sets 4/5 = 0.8,
        // not 1.
        sc.value = (float)Id / cards.Length;
        UpdateInfo();
        BGM.instance.BtnClickSFX();
    }
    public void PreCard()
    {
        Id--;
        Id = Mathf.Clamp(Id, 0, cards.Length - 1);
        sc.value = (float)Id / cards.Length;

        UpdateInfo();
        BGM.instance.BtnClickSFX();
    }
    void UpdateInfo()
    {

        Hint.SetActive(false);
        FillBar.fillAmount = 0f;

        //update outlines
        foreach (Card card in cards)
        {
            card.gameObject.GetComponent<Outline>().effectColor = Color.cyan;
        }
        cards[Id].gameObject.GetComponent<Outline>().effectColor = Color.yellow;

        // Only locked cards whose stat id is above 7 can be bought. The price shown is the stat
        // price times 400, the same cost UnLock charges; for example, price 5 shows 2000.
        if (cards[Id].locked && cards[Id].mstat.id > 7)
        {
            BuyBtn.SetActive(true);
            priceText.text = "" + (cards[Id].mstat.price * 400);
        }
        else
        {
            BuyBtn.SetActive(false);
            priceText.text = "0";
        }

        foreach (GameObject g in Characters)
        {
            g.SetActive(false);
        }
        // Characters is indexed by the same Id as cards, so it needs at least as many entries.
        Characters[Id].SetActive(true);
        LevelText.text = "" + cards[Id].mstat.level;
        AvatarImg.sprite = cards[Id].mstat.avatar;
        CardNameText.text = cards[Id].mstat.Name;
        DamageText.text = "" + cards[Id].mstat.dmg;
        // Each bar divides by a fixed maximum; for example, dmg 55 fills 55/110 = 0.5 of the
        // damage bar.
        DmgFillBar.fillAmount = cards[Id].mstat.dmg / 110f;
        HealthText.text = "" + cards[Id].mstat.health;
        HealthFillBar.fillAmount = cards[Id].mstat.health / 2000f;
        RangeText.text = "" + cards[Id].mstat.range;
        RangeFillBar.fillAmount = cards[Id].mstat.range / 30f;
        SpeedText.text = "" + cards[Id].mstat.movSpeed;
        SpeedFillBar.fillAmount = cards[Id].mstat.movSpeed / 3f;
        CostText.text = "" + cards[Id].mstat.price;
        // Stops the earlier card's fillBar, so it can't keep raising the shared bar.
        StopAllCoroutines();
        StartCoroutine(fillBar(Id));
    }
    IEnumerator fillBar(int id)
    {
        // The saved count defaults to 1 when no key exists. A level 1 card reads cardxLevel[0],
        // and levels past the array's length use its last entry.
        float cardsFound = PlayerPrefs.GetInt("CardsFound" + cards[id].mstat.id, 1);
        CardsNeeded = GameCharacters.instance.cardxLevel[Mathf.Clamp(cards[id].mstat.level - 1, 0, GameCharacters.instance.cardxLevel.Length - 1)];
        Debug.Log(CardsNeeded);
        RemainingCardsText.text = cardsFound + "/" + CardsNeeded;
        // For example, 3 found of 6 needed targets 0.5; the bar climbs from 0 because UpdateInfo
        // reset it.
        float fillAmount = Mathf.Clamp(cardsFound / CardsNeeded, 0, 1);
        if (cards[id].locked)
        {
            // This zeroing comes after the target is set, so for a locked card it only keeps the
            // hint hidden; the bar still climbs.
            cardsFound = 0;
        }
        if (cardsFound >= CardsNeeded)
        {
            Hint.SetActive(true);
        }
        // Climbs 0.01 per frame and rests 0.5 s at each fifth of the bar.
        while (FillBar.fillAmount < fillAmount)
        {
            FillBar.fillAmount += 0.01f;
            yield return new WaitForEndOfFrame();
            if (Mathf.Round(FillBar.fillAmount * 100) % 20 == 0)
            {
                yield return new WaitForSeconds(0.5f);

            }
        }
        yield return new WaitForSeconds(0.1f);

    }
    public void Back()
    {
        BGM.instance.BtnClickSFX2();
        Loading.SetActive(true);
        SceneManager.LoadScene(1);

    }
    public void UnLock()
    {
        BGM.instance.BtnClickSFX();
        print(cards[Id].mstat.price);
        int cost = cards[Id].mstat.price * 400;
        print(cost);
        // The cost is recomputed as the same price times 400 that was displayed. Coins are
        // deducted and the unlock key is written before Save, so both persist together.
        if (PlayerPrefs.GetInt("Coins", 0) >= cost)
        {
            print(cards[Id].mstat.id);
            print(PlayerPrefs.GetInt("uCard" + cards[Id].mstat.id, 1));
            PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) - cost);
            PlayerPrefs.SetInt("uCard" + cards[Id].mstat.id, 1);
            PlayerPrefs.Save();
            cards[Id].UpdateInfo();
            UpdateInfo();
            CardUnlocked.SetActive(true);
        }
        else
        {
            InsufficentCoins.SetActive(true);
        }
    }
}
