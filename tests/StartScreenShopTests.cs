using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Example;
using Telvelix.IAP;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartScreenShopTests : Game
{
    Shop Shop => Object.FindObjectOfType<Shop>();
    bool Premium => SharedGameState.Instance.FreemiumState == FreemiumState.Premium;
    int At(string text) => host.Lines.FindIndex(l => l.Contains(text));
    int Count(string text) => host.Lines.Count(l => l.Contains(text));

    // The digits the gate asks for, read from its prompt ("Enter: two two three") as a user reads them.
    int[] AskedDigits() => host.Find("ParentalLockText").GetComponent<Text>().text.Split(' ').Skip(1)
        .Select(w => System.Array.IndexOf(new[] { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" }, w)).ToArray();

    // The device set to German for one test, and back when it ends.
    static void InGerman(System.Action test)
    {
        var culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        try { test(); } finally { CultureInfo.CurrentUICulture = culture; }
    }

    System.Collections.Generic.HashSet<Texture> PhotoTextures() => Object.FindObjectOfType<PhotoRenderer>().photoFrames
        .Select(f => f.GetComponent<CharacterPhoto>().photo.GetComponent<Renderer>().material.mainTexture).ToHashSet();

    void AllLogged(params string[] texts)
    {
        foreach (var t in texts) Assert.True(Logged(t), t);
    }

    [Fact]
    public void TheStartScreenFadesInWithMusicAndShowsTheRenderedFreePhotos() => InGerman(() =>
    {
        Do("scene StartScreen", "wait 4.5");
        AllLogged("screen: covered white", "HS2_logo plays logo_enter", "photo: rendered Mac(Clone) into PhotoMac2", "screen: clear", "news panel: shown");
        Assert.StartsWith("[  1.0", host.Lines[At("news panel: shown")]);
        var photos = Object.FindObjectOfType<PhotoRenderer>().photoFrames.Where(f => f.activeInHierarchy);
        Assert.Equal(new[] { "PhotoAnton", "PhotoHavanna", "PhotoMac" }, photos.Select(f => f.name));
        Assert.All(photos, f => Assert.True(f.GetComponent<Collider>().enabled));
        Assert.Equal("title_de", host.Find("LocalizedTitle").GetComponent<GUITexture>().texture.name);
        Assert.InRange(At("sound: hs2_jingle"), 0, At("sound: hs2_drumloop"));
    });

    [Fact]
    public void PlayGoesToTheCustomersAndTheHomeButtonBackButtonAndEscapeGoBack()
    {
        Do("scene StartScreen", "wait 3", "tap PlayButton", "wait 2", "tap HomeButtonHigh", "wait 2",
            "tap PlayButton", "wait 2", "tap BackButton", "wait 2", "tap PlayButton", "wait 2", "click ShopButton", "wait 1", "key Escape", "wait 1");
        Assert.Equal(3, Count("plays StartScreenCameraToCharacters"));
        Assert.Equal(2, Count("plays StartScreenCameraToPlayButton"));
        Assert.False(Shop.IsVisible || Shop.IgnoresTouch);
        Do("key Escape 1.5", "wait 1");
        Assert.Equal(3, Count("plays StartScreenCameraToPlayButton"));
        Assert.True(Shop.IgnoresTouch);
        Assert.False(Logged("application: quit"), "a press held past the turn back does not quit too");
        Do("key Escape");
        Assert.True(Logged("application: quit"));
    }

    [Fact]
    public void ATapOnAPhotoTakesThatCustomerToTheSalonWhoseButtonLeadsBackToTheCustomers()
    {
        Do("scene StartScreen", "wait 3", "tap PlayButton", "wait 2");
        var textures = PhotoTextures();
        Do("tap PhotoMac", "wait 0.5");
        textures.UnionWith(PhotoTextures());
        Do("wait 4.5");
        AllLogged("sound: mac_select", "Character Selected {name=Mac}", "scene: LoaderScene loaded", "scene: Salon loaded");
        Assert.Equal("Mac(Clone)", Holder.character.name);
        Assert.Equal("mac1", SharedGameState.Instance.currentHaircut);
        Do("tap SelectCharacterButton", "wait 4");
        Assert.Equal("StartScreen", SceneManager.GetActiveScene().name);
        Assert.Equal(2, Count("plays StartScreenCameraToCharacters"));
        Assert.True(host.Find("HomeButtonHigh").GetComponent<GUITexture>().enabled);
        Assert.Subset(textures, PhotoTextures());  // the photos' render textures went back to the pool, and come again
    }

    [Fact]
    public void WrongDigitsCloseTheParentalGateAndTheStoreIsNotAsked()
    {
        Do("scene StartScreen", "wait 3", "click ShopButton", "wait 1", "click BuyButton", "wait 0.5");
        foreach (var d in AskedDigits()) Do("click Digit" + (d + 1) % 10);
        Do("wait 1");
        Assert.False(Shop.ParentalLock.gameObject.activeSelf);
        AllLogged("Purchase Click", "{Unlocks=no, Context=IAP}");
        Assert.False(Logged("store:"));
    }

    [Fact]
    public void TheShopInTheDevicesLanguageAsksTheStoreWhichDeclines() => InGerman(() =>
    {
        Do("scene StartScreen", "wait 3", "tap PlayButton", "wait 2", "click ShopButton", "wait 1", "tap PhotoMac", "click BuyButton", "wait 0.5");
        Assert.Equal("Kaufen", Shop.ShopPanel.GetComponent<ShopPanel>().BuyButtonTopText.text);
        foreach (var d in AskedDigits()) Do("click Digit" + d);
        Do("wait 1");
        Assert.Equal("Fehler", Shop.MessagePanel.Title.text);
        Assert.True(Shop.MessagePanel.gameObject.activeSelf);
        Do("click CloseButton", "wait 1");
        Assert.False(Shop.IsVisible || Premium || IAPStore.Instance.HasPremium());
        Assert.True(Shop.ShopButton.activeSelf);
        AllLogged("Upsell Banner Impression", "Upsell Banner Click", "Store Impression", "Purchase Click", "{Unlocks=yes, Context=IAP}", "purchase of hairsalon2_upgrade declined");
        Assert.False(Logged("Character Selected"));
    });

    // The test's own switch past the purchase: a Toggle given to the Shop as the scene is built, before it wakes.
    static void GiveTheShopAToggle(string scene, System.Action build) => Engine.RegisterScene(scene, () =>
    {
        build();
        var shop = Object.FindObjectOfType<Shop>();
        shop.Toggle = Build.Obj("TestToggle", shop.gameObject).With<Toggle>();
    });

    [Fact]
    public void TheShopsToggleTurnsPremiumOnWithACelebrationThePremiumPhotosPagesAndPaintCansAndOff()
    {
        GiveTheShopAToggle("StartScreen", Scenes.StartScreen);
        GiveTheShopAToggle("Salon", () => Scenes.Salon(false));
        Do("scene StartScreen", "wait 3");
        host.Lines.Clear();
        Do("click TestToggle", "wait 4");
        AllLogged("sound: Shop-Purchase", "particles: PurchaseGlitter", "screen: covered white");
        Assert.False(Shop.ShopButton.activeSelf);
        Assert.NotNull(host.Find("PhotoMac2"));
        Do("click TestToggle", "wait 1", "scene Salon", "wait 2");
        Assert.Null(host.Find("PhotoMac2"));
        Assert.Null(host.Find("PaintPage"));
        Do("click TestToggle", "wait 4");
        Assert.NotNull(host.Find("ExtraPage"));
        for (int i = 0; i < 4; i++) Do("drag 700,30 300,30 0.2", "wait 0.5");
        Do("wait 1", "tap PaintRed", "wait 0.5");
        Assert.Equal(host.Find("PaintRed").GetComponent<Tool>().paintColor, SharedGameState.Instance.activeColor);
        Do("click TestToggle", "wait 1");
        Assert.Null(host.Find("PaintPage"));
        Assert.False(Premium);
        Assert.True(Shop.ShopButton.activeSelf);
    }

    [Fact]
    public void APurchaseTheStoreDeliversIsRefusedByReceiptValidation()
    {
        Do("scene StartScreen", "wait 1");
        TestStore.DeliverPurchase("hairsalon2_upgrade", "{\"TransactionID\":\"GPA.1\",\"Payload\":\"{}\"}");
        Do("wait 0.1");
        AllLogged("Shop: OnPurchaseFailureSignatureInvalid", "Receipt Validation Failed", "Receipt Type=Google");
        Assert.False(Premium);
    }

    [Fact]
    public void ACachedReceiptNotTiedToThisDeviceIsNotTaken()
    {
        string receipt = JsonConvert.SerializeObject(new { Payload = JsonConvert.SerializeObject(new { json = "{\"productId\":\"hairsalon2_upgrade\"}" }) });
        PlayerPrefs.SetString("rcpt", receipt);
        PlayerPrefs.SetInt("rcpt-vld", 1);
        PlayerPrefs.SetString("rcpt-vldtn", MD5Utils.GetMd5Hash(receipt + "1" + "another device"));
        Do("scene StartScreen", "wait 1");
        Assert.False(Premium);
        Assert.True(Shop.ShopButton.activeSelf);
        Assert.False(Logged("Receipt Type=Local"));
    }
}
