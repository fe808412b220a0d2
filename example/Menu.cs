// The start: an example host doing the engine's part. It lays out scene 1, the menu, as the editor
// would, runs its frames and takes the player's clicks from standard input, one a line:
// "<object name> <method> [argument]" or "wait <seconds>". After each line it prints what changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Open only queues scene 1 and runs 50 frames. The layout happens at the end of the first of them,
// so by the first Print the scripts' Awake, OnEnable and Start calls have run.
Menu.Open();
Menu.Print();
// The loop ends when standard input reaches its end, where ReadLine gives null; an empty line is
// read and then ignored by Click.
for (string line; (line = Console.ReadLine()) != null;)
{
    Console.WriteLine("> " + line);
    // A method called by reflection throws TargetInvocationException, so its inner exception
    // carries the script's message. Parse failures and a name with no matching object or method
    // arrive directly with their own message.
    try { Menu.Click(line); }
    catch (Exception e) { Console.WriteLine("  " + (e.InnerException ?? e).Message); }
    Menu.Print();
}
// Writes out whatever the scripts left in PlayerPrefs, including changes they did not save
// themselves.
PlayerPrefs.Save();

public static class Menu
{
    /// <summary>
    /// The position of each name becomes the character's id in LayOut, so reordering the array
    /// changes ids, prices and every saved key that names an id.
    /// </summary>
    static readonly string[] names = { "骑士", "弓手", "法师", "巨人", "刺客", "牧师", "枪兵", "骷髅", "巨龙", "魔像" };
    /// <summary>
    /// The last printed snapshot, keyed by object name plus a suffix from Screen; Print compares
    /// against it to show only changes.
    /// </summary>
    static Dictionary<string, string> screen = new Dictionary<string, string>();

    public static void Open()
    {
        // Must be set before the frame ends, because that is when the queued LoadScene calls
        // LayOut.
        Engine.LayOut = LayOut;
        SceneManager.LoadScene(1);
        Engine.Run(1);
    }

    /// <summary>
    /// Takes the most recently created object of that name, so a scene reload that recreates an
    /// object is found in its new form. A name no object has throws InvalidOperationException.
    /// </summary>
    public static GameObject Find(string name) => Engine.objects.Last(g => g.name == name);

    /// <summary>Calls a public method of the object or of one of its components, then runs a second.</summary>
    public static void Click(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        if (words[0] == "wait")
        {
            // Run rounds seconds to 0.02 s frames, so "wait 1.5" runs 75 frames; a missing or
            // non-numeric argument throws.
            Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
            return;
        }
        // A third word becomes a bool when it reads true or false and an int otherwise, so
        // "AchievementBox SetActive true" passes true and "CharacterView ShowInfo 7" passes 7. Any
        // other word makes int.Parse throw FormatException.
        var args = words.Length > 2 ? new object[] { bool.TryParse(words[2], out var b) ? b : int.Parse(words[2]) } : new object[0];
        var g = Find(words[0]);
        // The GameObject itself is tried first, then its components in the order they were added.
        // The first one with a public method of that name whose parameter types exactly match the
        // argument types is picked, and none throws.
        var target = new object[] { g }.Concat(g.GetComponents<Component>())
            .First(o => o.GetType().GetMethod(words[1], args.Select(a => a.GetType()).ToArray()) != null);
        target.GetType().GetMethod(words[1], args.Select(a => a.GetType()).ToArray()).Invoke(target, args);
        // One second runs after every click, so coroutines waiting up to a second and a scene load
        // queued by the click are done before Print.
        Engine.Run(1);
    }

    /// <summary>Prints each Text changed, object shown, hidden or removed, and fill amount moved.</summary>
    public static void Print()
    {
        var now = Screen();
        // A key absent from the last snapshot, or with a different value, is printed as key plus
        // value, for example "Mission1.tick shown".
        foreach (var p in now.Where(p => !screen.TryGetValue(p.Key, out var v) || v != p.Value))
            Console.WriteLine("  " + p.Key + p.Value);
        // Only the visibility entry of a vanished object is reported; its Text and fill entries
        // disappear without a line.
        foreach (var p in screen.Where(p => !now.ContainsKey(p.Key) && p.Value is "shown" or "hidden"))
            Console.WriteLine("  " + p.Key + "removed");
        screen = now;
    }

    static Dictionary<string, string> Screen()
    {
        var now = new Dictionary<string, string>();
        foreach (var g in Engine.objects)
        {
            // The three suffixes keep the entries of one object apart and make each printed line
            // readable: "X shown", "X: text", "X fill 0.50". Two objects with the same name share
            // keys and the later one wins, matching Find.
            now[g.name + " "] = g.activeSelf ? "shown" : "hidden";
            if (g.GetComponent<Text>() is Text t) now[g.name + ": "] = t.text;
            // Two decimals, so a fill that moves by less than 0.005 is not printed.
            if (g.GetComponent<Image>() is Image i) now[g.name + " fill "] = i.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
        }
        return now;
    }

    /// <summary>
    /// During LayOut the engine is not awake, so SetActive and AddComponent here send no messages;
    /// Load wakes the new active objects after LayOut returns.
    /// </summary>
    static GameObject New(string name, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        g.SetActive(active);
        return g;
    }

    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component =>
        New(name, parent, active).AddComponent<T>();

    /// <summary>
    /// A blank named object that stands in for art or sound; tests read only its name.
    /// </summary>
    static T Art<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    /// <summary>A child named owner.name, holding a component of the type asked for; a Card comes with its own parts.</summary>
    static object Part(Type type, string name, GameObject parent)
    {
        var g = New(name, parent);
        // A GameObject-typed field gets the child itself, with no component added.
        if (type == typeof(GameObject)) return g;
        var c = g.AddComponent(type);
        // A Card reads Stats, Outline, Button and Animator from its own object and needs its four
        // fields wired before its Start, so its parts come with it. The Stats added here is blank
        // until some script fills it.
        if (c is Card card)
        {
            g.AddComponent<Stats>();
            g.AddComponent<Outline>();
            g.AddComponent<Button>();
            g.AddComponent<Animator>();
            Wire(card, "avatar", "LevelText", "CostText", "Lock");
        }
        return c;
    }

    /// <summary>Fills the owner's fields, as the editor's inspector would.</summary>
    static void Wire(Component owner, params string[] fields)
    {
        foreach (var f in fields)
        {
            // GetField finds only public fields and returns null for an unknown name, which then
            // throws here. Names such as reaminigTime and InsufficentCoins must stay spelled
            // exactly as the fields are.
            var field = owner.GetType().GetField(f);
            field.SetValue(owner, Part(field.FieldType, owner.name + "." + f, owner.gameObject));
        }
    }

    static void Row(Component owner, string f, int count)
    {
        var field = owner.GetType().GetField(f);
        var row = Array.CreateInstance(field.FieldType.GetElementType(), count);
        // Each element is its own child named owner name, field name and index, for example
        // CharacterView.cards3 for the fourth card.
        for (int i = 0; i < count; i++) row.SetValue(Part(row.GetType().GetElementType(), owner.name + "." + f + i, owner.gameObject), i);
        field.SetValue(owner, row);
    }

    /// <summary>Scene 1, the menu. What it shows as laid out is not printed; what the scripts change is.</summary>
    static void LayOut(int scene)
    {
        Console.WriteLine("scene " + scene);
        var roster = Add<GameCharacters>("GameCharacters");
        roster.cardxLevel = new[] { 2, 4, 10, 20 };
        roster.PlayerCharacters = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            var s = Add<Stats>("GameCharacters." + names[i], roster.gameObject);
            s.Name = names[i];
            s.avatar = Art<Sprite>("avatar" + i);
            s.id = i;
            // Worked values for id 2: health 400+300 = 700, range 1+2*2 = 5, speed 1+2*0.5 = 2,
            // damage 40, price 4. For id 1 they are 550, 3, 1.5, 30 and 3.
            s.health = 400 + 150 * i;
            s.range = 1 + i % 4 * 2;
            s.movSpeed = 1 + i % 3 * 0.5f;
            s.dmg = 20 + 10 * i;
            s.price = 2 + i % 5;
            roster.PlayerCharacters[i] = s.gameObject;
        }

        Add<Camera>("Camera").transform.position = new Vector3(0, 1, -10);
        var bgm = Add<AudioSource>("BGM").gameObject.AddComponent<BGM>();
        bgm.music = Art<AudioClip>("theme");
        bgm.victoryMusic = Art<AudioClip>("victory");
        bgm.lostMusic = Art<AudioClip>("gameover");
        bgm.btnSound = Art<AudioClip>("click");
        bgm.btnSound2 = Art<AudioClip>("click2");
        bgm.SFXPlayer = Add<AudioSource>("SFX");
        Add<ADManager>("ADManager");
        // Laid out inactive so that its OnEnable, which grants the reward, runs only when a script
        // opens it.
        var box = Add<RewardBox>("RewardBox", null, false);
        Wire(box, "RewardText");

        // The inactive parent hides all three missions until something activates it. Mission n
        // saves under index n-1, so Mission1 uses Achievement0.
        var missions = New("AchievementBox", null, false);
        Mission(missions, box, 1, Achievement.AchievementType.kill, 0, 5, Achievement.RewardType.coins, 0, 500);
        Mission(missions, box, 2, Achievement.AchievementType.play, 1, 3, Achievement.RewardType.xp, 0, 100);
        Mission(missions, box, 3, Achievement.AchievementType.win, 0, 1, Achievement.RewardType.card, 8, 2);
        var notification = Add<AchievementNotification>("AchievementNotification");
        Wire(notification, "notificationText");
        // Matches the three missions laid out above.
        notification.TotalAchievements = 3;
        notification.AchievementBox = missions;

        var daily = Add<DailyRewardManager>("DailyRewardManager");
        daily._dailyRewards = new DailyReward[7];
        for (int i = 0; i < 7; i++)
        {
            var d = Add<DailyReward>("Day" + (i + 1), daily.gameObject);
            d.gameObject.AddComponent<Outline>();
            Wire(d, "rewardText", "dayText", "avatarImg", "xlock", "hint", "tickmark");
            d.id = i;
            d.spCash = Art<Sprite>("cash");
            // Even slots pay cash of 100 times the day number (day 1 gives 100, day 3 gives 300,
            // day 7 gives 700). Odd slots give one card of the id equal to the slot, so Day2 shows
            // avatar1.
            d._rewardtype = i % 2 == 0 ? DailyReward.RewardType.cash : DailyReward.RewardType.card;
            d.rewardCount = i % 2 == 0 ? 100 * (i + 1) : 1;
            d.rewardId = i;
            daily._dailyRewards[i] = d;
        }
        Wire(daily, "TimeRemainingText", "ClaimBtn", "reaminigTime");
        daily._Rewardbox = box;

        var view = Add<CharacterView>("CharacterView");
        Wire(view, "AvatarImg", "CardNameText", "HealthText", "SpeedText", "DamageText", "RangeText", "LevelText", "FillBar",
            "RemainingCardsText", "sc", "coinText", "priceText", "CostText", "HealthFillBar", "DmgFillBar", "RangeFillBar",
            "SpeedFillBar", "Hint", "BuyBtn", "Loading", "CardUnlocked", "InsufficentCoins");
        // These popups start hidden so that the scripts' later SetActive(true) shows up as a
        // change in Print.
        view.Loading.SetActive(false);
        view.CardUnlocked.SetActive(false);
        view.InsufficentCoins.SetActive(false);
        // One card and one character panel per roster entry, both indexed by id.
        Row(view, "cards", names.Length);
        Row(view, "Characters", names.Length);

        var deck = Add<DeckManager>("DeckManager");
        Wire(deck, "AvgCostText");
        Row(deck, "Deck_cards", 4);
        Row(deck, "cards", names.Length);
        Row(deck, "changeBtns", 4);
        Row(deck, "selectBtns", names.Length);
        // The ten select buttons start hidden and are shown only while a deck slot is being
        // changed.
        foreach (var b in deck.selectBtns) b.SetActive(false);

        var ani = Add<UpdateAniManager>("UpdateAniManager");
        Row(ani, "Lock", 8);
        Row(ani, "AniIntable", 8);
        // Eight unlock slots whose buttons start disabled; UpdateAniMManager gets the same eight
        // locks but one shared AniIntable object.
        foreach (var b in ani.AniIntable) b.AddComponent<Button>().interactable = false;
        var aniM = Add<UpdateAniMManager>("UpdateAniMManager");
        Row(aniM, "Lock", 8);
        Wire(aniM, "AniIntable");

        var btn = Add<CharacterBtn>("CharacterBtn");
        // Copies the Stats of roster id 2 onto the button's own object, so the button shows that
        // character's values.
        btn.gameObject.AddComponent<Stats>().copyStats(roster.PlayerCharacters[2].GetComponent<Stats>());
        btn.sp = roster.PlayerCharacters[2].GetComponent<Stats>().avatar;
        Wire(btn, "LevelText", "PriceText", "PriceText2", "avatar", "NameText", "HealthText", "RangeText", "DmgText", "SpeedText");
        Add<Level>("Level").TargetKills = 3;

        var tower = Add<Destruction>("Tower");
        tower.transform.position = new Vector3(5, 0, 0);
        // The smoke is a separate scene object; the tests find copies of it named Smoke(Clone).
        tower.Smoke = Add<ParticleSystem>("Smoke");
        // The baseline is taken before any script runs, so the first Print lists only what Awake,
        // OnEnable and Start change.
        screen = Screen();
    }

    static void Mission(GameObject missions, RewardBox box, int n, Achievement.AchievementType type, int target, int max,
        Achievement.RewardType reward, int rewardId, int count)
    {
        var a = Add<Achievement>("Mission" + n, missions);
        a.gameObject.AddComponent<Outline>();
        Wire(a, "rewardnameText", "MissionObjectiveText", "RemainingText", "RewardText", "TargetImg", "TargetText",
            "rewardImage", "FillBar", "MissionNumberText", "ClaimBtn", "tick");
        a.ClaimBtn.AddComponent<Button>();
        a.tick.SetActive(false);
        a.Achievmentid = n - 1;
        a.mAchievementType = type;
        a.TargetId = target;
        a.maxAchievements = max;
        a.mRewardType = reward;
        a.rewardId = rewardId;
        a.rewardCount = count;
        a._Rewardbox = box;
        a.xpImg = Art<Sprite>("xp");
        a.moneyImg = Art<Sprite>("money");
        a.WinImg = Art<Sprite>("win");
        a.normalColor = Color.white;
        a.highlightColor = Color.yellow;
    }
}
