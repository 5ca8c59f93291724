/*
 * Covers the menu side of the game: encrypted prefs, the car, arrow, colour and weapon-upgrade
 * shops, achievements, cloud saves, in-app purchases, music and notifications. Each test wires
 * components by hand and reads results back from EncryptedPlayerPrefs, PlayerPrefs, UI labels, and
 * the recording fields of Advertisement, PlayGamesPlatform, UnityPurchasing and
 * NotificationManager. Shop registers a MenuScript whose ShopCanvas starts hidden, so a purchase
 * the player cannot afford shows up as that canvas turning active. Wait advances the clock 0.52 s,
 * enough for the timed refreshes these tests rely on to run after a pref change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Assets.SimpleAndroidNotifications;
using GameWebServer;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static int Get(string key) { return EncryptedPlayerPrefs.GetInt(key); }
    static void Set(string key, int value) { EncryptedPlayerPrefs.SetInt(key, value); }
    static float GetF(string key) { return EncryptedPlayerPrefs.GetFloat(key); }
    /// <summary>
    /// 0.52 s, a little over half a second, so one periodic refresh has surely run after the
    /// preceding pref change.
    /// </summary>
    static void Wait() { Host.Run(0.52f); }
    static Text Label() { return new GameObject("Text").AddComponent<Text>(); }

    // Wired while inactive, as the scene would hold it, then awoken.
    static T Add<T>(Action<T> wire) where T : Component
    {
        var g = new GameObject(typeof(T).Name);
        g.SetActive(false);
        T c = g.AddComponent<T>();
        wire(c);
        g.SetActive(true);
        return c;
    }

    static GameObject Shop()
    {
        var shop = new GameObject("ShopCanvas");
        shop.SetActive(false);
        // The menu object stays active and only the shop canvas starts hidden; shop.activeSelf
        // going true marks a refused purchase.
        new GameObject("Menu").AddComponent<MenuScript>().ShopCanvas = shop;
        return shop;
    }

    static MusicManager Music(bool menu)
    {
        // Five general clips and four scene clips; the scene clip is later chosen by the Sscene
        // room.
        Func<int, AudioClip[]> clips = n => Enumerable.Range(0, n).Select(i => new AudioClip()).ToArray();
        return Add<MusicManager>(m =>
        {
            m.ismenu = menu;
            m.clips = clips(5);
            m.Sceneclips = clips(4);
            // Two separate sources: audio for one-shot effects and volume, audioGame for the
            // looping scene music.
            m.audio = m.gameObject.AddComponent<AudioSource>();
            m.audioGame = m.gameObject.AddComponent<AudioSource>();
        });
    }

    [Fact]
    public void EncryptedPrefsRoundTripAndKeepNoPlainText()
    {
        // Missing keys read back as 0, 0f and an empty string.
        Assert.Equal(0, Get("coins"));
        Assert.Equal(0f, GetF("speed"));
        Assert.Equal("", EncryptedPlayerPrefs.GetString("pseudo"));
        // A negative value checks that the sign survives, and "123457" is later searched for
        // without the sign.
        Set("coins", -123457);
        EncryptedPlayerPrefs.SetFloat("speed", 0.1f);
        EncryptedPlayerPrefs.SetString("pseudo", "Zorglub");
        Assert.Equal(-123457, Get("coins"));
        Assert.Equal(0.1f, GetF("speed"));
        Assert.Equal("Zorglub", EncryptedPlayerPrefs.GetString("pseudo"));
        // Reads PlayerPrefs' private static values dictionary, so the check sees exactly what is
        // stored rather than what the getters return.
        var stored = (Dictionary<string, object>)typeof(PlayerPrefs).GetField("values", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // Three writes make three entries, one per key.
        Assert.Equal(3, stored.Count);
        foreach (KeyValuePair<string, object> pair in stored)
            foreach (string plain in new[] { "coins", "speed", "pseudo", "123457", "0.1", "Zorglub" })
            {
                Assert.DoesNotContain(plain, pair.Key);
                // Every stored value is cast to string, and no key or value may contain a plain
                // key name or value.
                Assert.DoesNotContain(plain, (string)pair.Value);
            }
    }

    [Fact]
    public void CarShopShowsPricesSellsCarsForGemsAndSelectsTheMatchCar()
    {
        GameObject shop = Shop();
        GameObject select = new GameObject("Select"), buy = new GameObject("Buy"), upgrade = new GameObject("Upgrade"), locked = new GameObject("Lock");
        Text price = Label();
        PerchaseCars cars = Add<PerchaseCars>(c =>
        {
            c.SelectButton = select; c.BuyButton = buy; c.UpgradeButton = upgrade; c.LockImage = locked;
            // Prices are indexed by car number, so car 2 shows 30 and car 3 shows 50.
            c.prices = new[] { 10, 20, 30, 50, 80 };
            c.tex = price;
        });
        // The shop shows whichever car the click pref holds; Wait lets it refresh after the
        // change.
        Action<int> click = car => { Set("click", car); Wait(); };
        Action<bool, bool> offers = (owned, upgradable) =>
        {
            Assert.Equal(owned, select.activeSelf);
            Assert.Equal(!owned, buy.activeSelf);
            Assert.Equal(!owned, locked.activeSelf);
            Assert.Equal(upgradable, upgrade.activeSelf);
        };
        click(2);
        Assert.Equal("30", price.text);
        // Car 2 is owned and upgradable: select shown, buy and lock hidden.
        offers(true, true);
        // The UpgradeButton flag alone hides the upgrade button for an owned car.
        EncryptedPlayerPrefs.SetString("UpgradeButton", "false");
        click(1);
        offers(true, false);
        click(3);
        Assert.Equal("50", price.text);
        offers(false, false);
        Set("gems", 49);
        // 49 gems are one short of 50, so the shop opens and nothing is spent.
        cars.BuyCar();
        Assert.True(shop.activeSelf);
        Assert.Equal(49, Get("gems"));
        Set("gems", 50);
        // Exactly 50 gems buys car 3 and leaves 0.
        cars.BuyCar();
        Assert.Equal(0, Get("gems"));
        offers(true, false);
        click(4);
        offers(false, false);
        click(3);
        offers(true, false);
        cars.SelectedCar();
        // The click is moved to car 4 after selecting car 3, to show that the match uses the
        // selection and not the last click.
        Set("click", 4);
        var holder = new GameObject("Manager");
        // The manager's object is inactive so its Awake and Start do not run; only SelectCar is
        // exercised.
        holder.SetActive(false);
        var manager = holder.AddComponent<CustomeNetworkManager>();
        manager.SelectCar();
        Assert.Equal(3, manager.playerPrefabIndex);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ArrowSkinsCostFiveGemsOnceAndDressTheMatchJoystick()
    {
        GameObject shop = Shop();
        Sprite[] skins = Enumerable.Range(0, 6).Select(i => new Sprite()).ToArray();
        Image shown = new GameObject("Shown").AddComponent<Image>();
        // The stored skin is applied on the first frame of a menu Arrow.
        Set("Arrow", 1);
        Arrow arrow = Add<Arrow>(a => { a.menu = true; a.images = skins; a.Affichage = shown; });
        Host.Frame();
        Assert.Same(skins[1], shown.sprite);
        Set("gems", 7);
        // Skin 3 costs 5 gems, so 7 becomes 2.
        arrow.Apply(3);
        Assert.Equal(2, Get("gems"));
        Assert.Same(skins[3], shown.sprite);
        // With 2 gems, skin 4 is refused: the shop opens and the stored skin stays 3.
        arrow.Apply(4);
        Assert.True(shop.activeSelf);
        Assert.Equal(3, Get("Arrow"));
        arrow.Default();
        Assert.Same(skins[0], shown.sprite);
        Assert.Equal(0, Get("Arrow"));
        // Skin 3 is already owned, so choosing it again costs nothing and restores it.
        arrow.Apply(3);
        Assert.Equal(2, Get("gems"));
        Assert.Equal(3, Get("Arrow"));
        Func<(SpriteRenderer, Image)> match = () =>
        {
            var joystick = new GameObject("Joystick").AddComponent<Image>();
            var sprite = new GameObject("Arrow sprite").AddComponent<SpriteRenderer>();
            // A match Arrow, without menu set, dresses the in-game sprite and the joystick from
            // the stored skin.
            Add<Arrow>(a => { a.images = skins; a.image = sprite; a.Joystique = joystick.gameObject; });
            Host.Frame();
            return (sprite, joystick);
        };
        (SpriteRenderer inGame, Image stick) = match();
        Assert.Same(skins[3], inGame.sprite);
        // Color32 is cast to Color because Image.color is a Color; each byte is divided by 255.
        Assert.Equal((Color)new Color32(255, 105, 3, 220), stick.color);
        // A bought skin gives an orange tint and scale 2, while the default skin below gives a
        // white tint and scale (4.16, 4.16, 1).
        Assert.Equal(new Vector3(2f, 2f, 2f), inGame.transform.localScale);
        arrow.Default();
        (inGame, stick) = match();
        Assert.Same(skins[0], inGame.sprite);
        Assert.Equal((Color)new Color32(255, 255, 255, 220), stick.color);
        Assert.Equal(new Vector3(4.16f, 4.16f, 1f), inGame.transform.localScale);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ColorMenuChargesNewColoursOncePerCarAndPaintsTheBodies()
    {
        // Shown is static and accumulates across tests, so it is zeroed here.
        Advertisement.Shown = 0;
        GameObject shop = Shop();
        MusicManager music = Music(true);
        new GameObject("Ads").AddComponent<unityads>();
        Func<string, int, Material[]> mats = (name, n) => Enumerable.Range(0, n).Select(i => new Material { name = name + i }).ToArray();
        Material[] s = mats("S", 8), d = mats("D", 11), j = mats("J", 4);
        GameObject button = new GameObject("ColorButton");
        ColorMenu menu = Add<ColorMenu>(m => { m.MaterialS = s; m.DefaultS = d; m.MaterialJ = j; m.ColorButton = button; });
        Host.Frame();
        // No Body-tagged renderer exists yet, so the colour button stays hidden.
        Assert.False(button.activeSelf);
        Renderer body = new GameObject("Body") { tag = "Body" }.AddComponent<Renderer>();
        body.sharedMaterials = mats("O", 2);
        // Once a body exists, the next refresh shows the button.
        Wait();
        Assert.True(button.activeSelf);
        Set("click", 5);
        // The button's visibility depends on the click pref and the matching "<car>valid" pref, as
        // these four waits pin down.
        Wait();
        Assert.False(button.activeSelf);
        Set("5valid", 5);
        Wait();
        Assert.True(button.activeSelf);
        Set("click", 4);
        Set("4valid", 4);
        Wait();
        Assert.False(button.activeSelf);

        Set("click", 6);
        // For click 6, ColorNow(2) paints every material slot with MaterialJ[2].
        menu.ColorNow(2);
        Assert.Equal(new[] { j[2], j[2] }, body.sharedMaterials);
        Set("gems", 10);
        Set("click", 13);
        // For click 13, colour 6 costs 5 gems and replaces only the second slot with MaterialS[6],
        // leaving j[2] in the first.
        menu.ColorNow(6);
        Assert.Equal(5, Get("gems"));
        Assert.Equal(6, PlayerPrefs.GetInt("MColor"));
        Assert.Equal(new[] { j[2], s[6] }, body.sharedMaterials);
        Set("click", 5);
        // For click 5, the colour is charged again, since payment is per car. Here the stored
        // MColor and the single material are index 7.
        menu.ColorNow(6);
        Assert.Equal(0, Get("gems"));
        Assert.Equal(7, PlayerPrefs.GetInt("MColor"));
        Assert.Equal(new[] { s[7] }, body.sharedMaterials);
        // A colour already bought for this car is free.
        menu.ColorNow(6);
        Assert.Equal(0, Get("gems"));
        // With 0 gems, colour 4 is refused: the shop opens and MColor keeps 7.
        menu.ColorNow(4);
        Assert.True(shop.activeSelf);
        Assert.Equal(7, PlayerPrefs.GetInt("MColor"));
        // ResetColor paints DefaultS[4] and stores 4.
        menu.ResetColor();
        Assert.Equal(new[] { d[4] }, body.sharedMaterials);
        Assert.Equal(4, PlayerPrefs.GetInt("MColor"));
        // Five ads were shown across these calls, and music clip 2 was the last one-shot.
        Assert.Equal(5, Advertisement.Shown);
        Assert.Same(music.clips[2], music.audio.lastOneShot);
        Set("gems", 5);
        Set("click", 0);
        // Car 0 with exactly 5 gems buys colour 5 and spends them all.
        menu.ColorNow(5);
        Assert.Equal(0, Get("gems"));
        Assert.Equal(new[] { s[5] }, body.sharedMaterials);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void UpgradePanelListsGarageWeaponsAndSellsUpgradesByTier()
    {
        GameObject shop = Shop();
        var car = new GameObject("Garage car");
        // numero marks this car as car 3, so every upgrade pref read below uses the 3 prefix.
        car.AddComponent<GrabGround>().numero = 3;
        car.AddComponent<MGRotate>();
        car.AddComponent<shield>();
        car.AddComponent<TwinMissile>();
        car.AddComponent<TankSmash>();
        car.AddComponent<Thunder>();
        // Only weapons with a Validation pref are unlocked; TankSmash is listed below without one,
        // and Thunder is not listed.
        foreach (string weapon in new[] { "MGRotate", "Shield", "TwinMissile" }) Set("3" + weapon + "Validation", 1);
        Set("3UpgradeMissile", 1);
        EncryptedPlayerPrefs.SetFloat("3Shell", 149);
        EncryptedPlayerPrefs.SetFloat("3TankSmashDamage", 90);
        EncryptedPlayerPrefs.SetFloat("3Missile3", 50);
        Text list = Label(), price = Label();
        var missileButton = new GameObject("UpgradeMissile");
        UpgradeWeonds panel = Add<UpgradeWeonds>(u => { u.prices = new[] { 0, 0, 0, 100 }; u.text = list; u.priceText = price; u.UpgradeMissileButton = missileButton; });
        Host.Frame();
        // Twin Missile shows MAX because its missile upgrade level is 1.
        Assert.Equal("Machine Gun : 149\nShield : 0\nTwin Missile upgrade Missile : <color=red>MAX</color>\nTank Smash : 90\n", list.text);
        // The price shown is prices[3], the entry for car 3.
        Assert.Equal("100", price.text);
        Assert.True(missileButton.activeSelf);
        // The panel writes UpgradeButton, the flag the car shop reads to hide its upgrade button.
        Assert.Equal("true", EncryptedPlayerPrefs.GetString("UpgradeButton"));
        // Car 2, on no missile track, hides the missile upgrade.
        car.GetComponent<GrabGround>().numero = 2;
        Wait();
        Assert.False(missileButton.activeSelf);
        car.GetComponent<GrabGround>().numero = 3;
        Wait();
        Set("coins", 99);
        // 99 coins is one short of 100, so the shop opens and Shell stays 149.
        panel.UpgradeNumberClick();
        Assert.True(shop.activeSelf);
        Assert.Equal(99, Get("coins"));
        Assert.Equal(149f, GetF("3Shell"));
        Set("coins", 1770);
        // Six purchases at rising tier costs add up to 100 + 125 + 150 + 195 + 400 + 800 = 1770,
        // exactly the coins given.
        foreach (int cost in new[] { 100, 125, 150, 195, 400, 800 })
        {
            int coins = Get("coins");
            panel.UpgradeNumberClick();
            Assert.Equal(coins - cost, Get("coins"));
        }
        // Across them, Shell reaches 150, Shield 60 and TankSmash 100, while Missile3 is
        // untouched.
        Assert.Equal(150f, GetF("3Shell"));
        Assert.Equal(60f, GetF("3ShieldDamage"));
        Assert.Equal(100f, GetF("3TankSmashDamage"));
        Assert.Equal(50f, GetF("3Missile3"));
        Wait();
        Assert.Equal("800", price.text);
        // The next price is 800, and Tank Smash now reads MAX.
        Assert.Contains("Tank Smash : <color=red>MAX</color>", list.text);

        shop.SetActive(false);
        Set("gems", 4);
        // The missile upgrade costs 5 gems; with 4 the shop opens and the level stays 1.
        panel.UpgradeMissile();
        Assert.True(shop.activeSelf);
        Assert.Equal(1, Get("3UpgradeMissile"));
        Set("gems", 5);
        panel.UpgradeMissile();
        Assert.Equal(0, Get("gems"));
        Assert.Equal(2, Get("3UpgradeMissile"));
        // At missile level 2 the upgrade button hides.
        Assert.False(missileButton.activeSelf);
        Set("coins", 800);
        panel.UpgradeNumberClick();
        // The next coin purchase now goes to the Ai missile, which reaches 5.
        Assert.Equal(5f, GetF("3MissilePrefab"));
        Wait();
        Assert.Contains("TwinMissile upgrade Ai Missile : 5", list.text);
        EncryptedPlayerPrefs.SetFloat("3ShieldDamage", 100);
        EncryptedPlayerPrefs.SetFloat("3MissilePrefab", 60);
        Wait();
        // With Shield at 100 and the Ai missile at 60, the panel writes false to the flag.
        Assert.Equal("false", EncryptedPlayerPrefs.GetString("UpgradeButton"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void KillsRaiseLevelAndEachTrophyPaysItsReward()
    {
        Text gems = Label(), level = Label(), coins = Label(), troph = Label();
        Add<achievement>(a => { a.gemsT = gems; a.levelT = level; a.coinsT = coins; a.TrophT = troph; });
        Set("kills", 4);
        Wait();
        // Four kills give level 20 and 4 coins, and the kill counter is consumed back to 0.
        Assert.Equal((20, 4, 0), (Get("level"), Get("coins"), Get("kills")));
        Set("kills", 1);
        Wait();
        // The fifth kill reaches the first trophy: the level resets to 0, coins are 105 (the 5
        // from kills plus 100), with 5 gems and 1 trophy.
        Assert.Equal((0, 105, 5, 1), (Get("level"), Get("coins"), Get("gems"), Get("troph")));
        // Each threshold is checked one level below, where nothing is paid, and then at the
        // threshold. 526 appears twice, so the top threshold keeps paying.
        foreach ((int at, int paid, int gained) in new[] { (75, 150, 10), (125, 300, 20), (250, 600, 50), (500, 800, 100), (526, 850, 120), (526, 850, 120) })
        {
            int trophies = Get("troph"), before = Get("coins"), jewels = Get("gems");
            Set("level", at - 1);
            Wait();
            Assert.Equal(trophies, Get("troph"));
            Set("level", at);
            Wait();
            Assert.Equal((0, before + paid, jewels + gained, trophies + 1), (Get("level"), Get("coins"), Get("gems"), Get("troph")));
        }
        Set("level", 12);
        Wait();
        // Totals: coins 105 + 150 + 300 + 600 + 800 + 850 + 850 = 3655, gems 5 + 10 + 20 + 50 +
        // 100 + 120 + 120 = 425, and 7 trophies.
        Assert.Equal(new[] { "12", "3655", "425", "7" }, new[] { level.text, coins.text, gems.text, troph.text });
    }

    [Fact]
    public void ProgressChangesGoToTheCloudWithGainAndLossSounds()
    {
        // The recording lists are static, so they are cleared first.
        PlayGamesPlatform.Saves.Clear();
        PlayGamesPlatform.Scores.Clear();
        new GameObject("Cloud").AddComponent<SaveCloud>();
        MusicManager music = Music(true);
        new GameObject("Incre").AddComponent<incre>();
        Func<string> cloud = () => Encoding.UTF8.GetString(PlayGamesPlatform.Saves[SaveCloud.SaveName]);
        Set("coins", 50);
        Wait();
        // Nothing is saved to the cloud until thismf is set to off.
        Assert.Empty(PlayGamesPlatform.Saves);
        EncryptedPlayerPrefs.SetString("thismf", "off");
        // Each change saves "coins,gems,level,troph". Clip 4 plays when coins or gems rise, and
        // clip 3 plays for a drop and for the level and trophy changes here.
        foreach ((string key, int value, string saved, int clip) in new[] { ("coins", 50, "50,0,0,0", 4), ("coins", 20, "20,0,0,0", 3), ("gems", 3, "20,3,0,0", 4), ("gems", 1, "20,1,0,0", 3), ("level", 7, "20,1,7,0", 3), ("troph", 2, "20,1,7,2", 3) })
        {
            Set(key, value);
            Wait();
            Assert.Equal(saved, cloud());
            Assert.Same(music.clips[clip], music.audio.lastOneShot);
        }
        // Only the trophy count, 2, is posted to the leaderboard, and only once.
        Assert.Equal(new[] { (SaveCloud.Leaderboard, 2L) }, PlayGamesPlatform.Scores);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void StoreDeclinesButtonPurchasesAndPaidPacksCreditGemsCoinsAndNoAds()
    {
        // Clearing the static store controller leaves the store uninitialised, so the button
        // purchases fail.
        typeof(IAPManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Advertisement.Shown = 0;
        IAPManager iap = new GameObject("IAP").AddComponent<IAPManager>();
        unityads ads = new GameObject("Ads").AddComponent<unityads>();
        Host.Frame();
        var output = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured to read the failure logs and restored in finally even if a
        // button throws.
        Console.SetOut(output);
        try
        {
            foreach (Action buy in new Action[] { iap.Buy20gemsButt, iap.Buy100gemsButt, iap.Buy250gemsButt, iap.Buy600gemsButt, iap.Buy300moneyButt, iap.Buy700moneyButt, iap.Buy1600moneyButt, iap.Buy3000moneyButt, iap.NoAds }) buy();
        }
        finally { Console.SetOut(console); }
        foreach (string id in new[] { "gems20", "gems100", "gems250", "gems600", "money300", "money700", "money1600", "money3000", "noads" })
            Assert.Contains("OnPurchaseFailed: FAIL. Product: '" + id + "'", output.ToString());
        // The failed purchases credit nothing.
        Assert.Equal((0, 0, 0), (Get("gems"), Get("coins"), Get("noads")));
        foreach ((string id, string key, int amount) in new[] { ("gems20", "gems", 20), ("gems100", "gems", 100), ("gems250", "gems", 250), ("gems600", "gems", 600), ("money300", "coins", 300), ("money700", "coins", 700), ("money1600", "coins", 1600), ("money3000", "coins", 3000) })
        {
            int before = Get(key);
            // A paid pack credits its exact amount to gems or coins.
            Assert.True(UnityPurchasing.PayForTest(id));
            Assert.Equal(before + amount, Get(key));
        }
        ads.showAd();
        Assert.Equal(1, Advertisement.Shown);
        // After no-ads is bought, showAd no longer counts a shown ad.
        UnityPurchasing.PayForTest("noads");
        ads.showAd();
        Assert.Equal(1, Advertisement.Shown);
    }

    [Fact]
    public void MusicFollowsSoundSettingAndSceneAndPlaysClips()
    {
        PlayerPrefs.SetString("Sound", "off");
        MusicManager menu = Music(true);
        Host.Frame();
        // With sound off, effects are muted and no scene music starts.
        Assert.Equal(0f, menu.audio.volume);
        Assert.False(menu.audioGame.isPlaying);
        PlayerPrefs.SetString("Sound", "on");
        PlayerPrefs.SetString("Sscene", "snow");
        MusicManager game = Music(false);
        // A volume of 0.5 is set first to show that the on setting forces it back to 1.
        game.audio.volume = 0.5f;
        Host.Frame();
        Assert.Equal(1f, game.audio.volume);
        // snow selects scene clip 1, matching its place in the city, snow, desert, forest room
        // order.
        Assert.Same(game.Sceneclips[1], game.audioGame.clip);
        Assert.True(game.audioGame.isPlaying);
        game.MusicPlay(3);
        // MusicPlay plays the given general clip as a one-shot.
        Assert.Same(game.clips[3], game.audio.lastOneShot);
    }

    [Fact]
    public void DailyReminderAndNewVersionNoticeFromTheUpdateServer()
    {
        NotificationManager.Scheduled.Clear();
        // Host's private coroutine list tells when the notifier's web requests have finished.
        var running = (IList)typeof(Host).GetField("coroutines", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Action start = () =>
        {
            new GameObject("Notify").AddComponent<Notificateur>();
            DateTime end = DateTime.Now.AddSeconds(5);
            // Frames are pumped until no coroutine is left, or for at most 5 s.
            do { Host.Frame(); Thread.Sleep(5); } while (running.Count > 0 && DateTime.Now < end);
        };
        using (var server = new GameServer())
        {
            server.Start();
            Environment.SetEnvironmentVariable("GAME_WEB_HOST", server.Url);
            try
            {
                start();
                // The first run schedules one 12-hour reminder with one of three messages.
                var reminder = Assert.Single(NotificationManager.Scheduled);
                Assert.Equal(TimeSpan.FromHours(12), reminder.Delay);
                Assert.Contains(reminder.Message, new[] { "Play Now And Challenge Your Friends !", "Don't Forget To Join Us !", "Play Now And Be The Leader !" });
                server.NewVersion = true;
                start();
                // Scheduled is never cleared between runs. The flagged new version adds nothing
                // while DateNow is unchanged.
                Assert.Single(NotificationManager.Scheduled);
                PlayerPrefs.SetString("DateNow", "yesterday");
                start();
                // After DateNow changes, a run adds another reminder and the version notice,
                // bringing the count to three.
                Assert.Equal(3, NotificationManager.Scheduled.Count);
                Assert.Equal((TimeSpan.FromSeconds(2), "Poly Fight", "New Version Available !!"), NotificationManager.Scheduled[2]);
            }
            finally { Environment.SetEnvironmentVariable("GAME_WEB_HOST", null); }
        }
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void OnlyStrictlyPositiveStatusCodesAreSuccess()
    {
        Assert.True(CommonTypesUtil.StatusIsSuccess((ResponseStatus)1));
        Assert.False(CommonTypesUtil.StatusIsSuccess((ResponseStatus)0));
        // 1 counts as success; 0 and -1 do not.
        Assert.False(CommonTypesUtil.StatusIsSuccess((ResponseStatus)(-1)));
    }
}
