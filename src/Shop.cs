/*
 * Drives the in-app purchase shop overlay: a flag-valued state field moves from Hidden through
 * Appearing to Visible in Show, and from Visible through Disappearing to Hidden in Hide, with
 * ShopAnimations running the transitions and calling back their completions. A purchase starts at
 * Buy and passes the parental lock, whose state changes come back through
 * ParentalLockAfterStateChange. After that it either celebrates a premium the store already owns
 * or asks IAPStore to buy it, and store results return through the IPurchaseListener methods.
 * Premium status lives in SharedGameState and decides whether the shop button stays shown.
 * Localized panel text is loaded once in Awake, and analytics events carry the active scene as
 * context.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Telvelix.IAP;
using UnityEngine.Purchasing;

public class Shop : MonoBehaviour, ParentalLockUnity.IStateChangeListener, IPurchaseListener
{
    /// <summary>
    /// Each value is a distinct bit so states can be combined into masks, as IsVisible and the
    /// allowed-state constants do.
    /// </summary>
    [System.FlagsAttribute]
    public enum ShopState
    {
        Unknown = 0,
        Hidden = 1 << 0,
        Appearing = 1 << 1,
        Visible = 1 << 2,
        Disappearing = 1 << 3
    }

    /// <summary>
    /// Event names sent to the analytics facade by Track and TrackSuccessfulPurchase.
    /// </summary>
    private struct EventName
    {
        public static string BannerImpression = "[IAP] - Upsell Banner Impression";
        public static string BannerClick = "[IAP] - Upsell Banner Click";
        public static string StoreImpression = "[IAP] - Store Impression";
        public static string PurchaseClick = "[IAP] - Purchase Click";
        public static string PurchaseSuccess = "[IAP] - Purchase Success";
    }

    /// <summary>
    /// These are the states passed to AssertAndChangeState as allowed when Show and Hide begin;
    /// neither Appearing nor Disappearing is included.
    /// </summary>
    private const ShopState AllowedShowStates = ShopState.Hidden;
    private const ShopState AllowedHideStates = ShopState.Visible;

    /// <summary>
    /// Fallback table used when the device locale has no entry in the strings asset.
    /// </summary>
    private const string kDefaultLocale = "en";

    public GameObject ShopPanel;
    public GameObject ShopButton;
    public MessagePanel MessagePanel;
    public ParentalLockUnity ParentalLock;
    public Toggle Toggle;

    private bool IsPremium { get { return SharedGameState.Instance.FreemiumState == FreemiumState.Premium; } }
    /// <summary>
    /// Checks the state against the Appearing, Visible and Disappearing mask, so a shop that is
    /// still animating counts as visible.
    /// </summary>
    public bool IsVisible { get { return state.IsSet(ShopState.Appearing | ShopState.Visible | ShopState.Disappearing); } }
    /// <summary>
    /// Touch is blocked by disabling the EventSystem found among this object's children in Awake.
    /// </summary>
    public bool IgnoresTouch { get { return !eventSystem.enabled; } set { eventSystem.enabled = !value; } }
    public string Locale { get { return LanguageHelpers.GetLocalizationCode(); } }

    private ShopState state;
    /// <summary>
    /// Key-to-text table for the current locale, or null when the asset or both locale entries are
    /// missing; GetLocalizedString then falls back to its defaults.
    /// </summary>
    private Dictionary<string, string> localizedStrings;

    private ShopPanel panel;
    private EventSystem eventSystem;
    private ShopAnimations animations;

    /// <summary>
    /// ParentalLock and ShopPanel must be assigned, since both are dereferenced here without a null
    /// check.
    /// </summary>
    void Awake()
    {
        eventSystem = GetComponentInChildren<EventSystem>();
        animations = GetComponent<ShopAnimations>();

        ParentalLock.StateChangeListener = this;

        panel = ShopPanel.GetComponent<ShopPanel>();

        if (panel != null)
        {
            localizedStrings = LoadLocalizeStringsForLocale(Locale);

            if (localizedStrings != null)
            {
                panel.ApplyLocalizeStrings(localizedStrings);
            }
        }

        if (ShopButton != null)
        {
            var button = ShopButton.GetComponentInChildren<Button>();
            // The shop button opens the shop with the default animated Show.
            button.onClick.AddListener(() => { Show(); });
        }

        if (Toggle != null)
        {
            // The toggle turns premium on and off directly; UpdateToggleState detaches this same
            // listener while it syncs the toggle.
            Toggle.onValueChanged.AddListener(SetPremium);
        }
    }

    void Start()
    {
        // Starts from the hidden layout before asking the store for its status.
        Hide( false);

        // Registering lets IAPStore report initialization through OnInitSuccess or OnInitFailure.
        IAPStore.Instance.InitializeAndRegisterListener(this);

        if (IAPStore.Instance.HasPremium())
        {
            RestorePremium();
        }
        else
        {
            // shouldHide is false, so a free user's shop keeps its current visibility and only the
            // button state is applied.
            RestoreFree(shouldHide:false);
        }

        // Counted only when the button is active in the hierarchy after the premium check above.
        if (ShopButton.activeInHierarchy)
        {
            Track(EventName.BannerImpression);
        }
    }

    void OnDestroy()
    {
        IAPStore.Instance.RemoveListener(this);
    }

    void OnDisable()
    {
        // Turns finger gestures back on in case the shop is disabled while Show had them off.
        FingerGesturesEnabled(enableFingerGestures:true);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Only resuming matters; the re-registration below lets OnInitSuccess reapply the store's
        // premium state.
        if (pauseStatus)
        {
            return;
        }

        // Blindly calling InitializeAndRegisterListener makes IAPStore notify listeners again if already initialized.
        IAPStore.Instance.InitializeAndRegisterListener(this);
    }

    public void Show(bool animated = true)
    {
        // Show moves Hidden to Appearing, turns off game gestures and activates the panel, but
        // sets Visible only in the completion.
        if (!State.AssertAndChangeState(ref state, AllowedShowStates, ShopState.Appearing))
        {
            return;
        }

        Track(EventName.BannerClick);

        FingerGesturesEnabled(enableFingerGestures:false);

        ShopPanel.SetActive(true);

        System.Action completion = () =>
        {
            Track(EventName.StoreImpression);
            
            // The banner button is hidden only once the panel is fully shown.
            ShopButton.SetActive(false);
            
            state = ShopState.Visible;
        };

        // Without animation, or with no ShopAnimations component, the completion runs at once.
        if (animated && animations != null)
        {
            SoundManager.SharedInstance.PlaySoundClip("Shop/Shop-Show");
            animations.StartAppearAnimation(duration:0.25f, completionAction:completion);
        }
        else
        {
            completion();
        }
    }

    public void Hide(bool animated = true)
    {
        // The lock, message panel and shop button change at once; the panel is deactivated,
        // gestures restored and Hidden set only in the completion.
        if (!State.AssertAndChangeState(ref state, AllowedHideStates, ShopState.Disappearing))
        {
            return;
        }

        HideParentalLock(animated:false);
        // The shop button comes back only for free users.
        ShopButton.SetActive(!IsPremium);
        MessagePanel.gameObject.SetActive(false);

        System.Action completion = () =>
        {
            ShopPanel.SetActive(false);

            FingerGesturesEnabled(enableFingerGestures:true);

            state = ShopState.Hidden;
        };

        if (animated && animations != null)
        {
            SoundManager.SharedInstance.PlaySoundClip("Shop/Shop-Hide");
            animations.StartDisappearAnimation(duration:0.25f, completionAction:completion);
        }
        else
        {
            completion();
        }
    }

    public void Buy()
    {
        Track(EventName.PurchaseClick);

        // The purchase itself starts from ParentalLockAfterStateChange once the lock reports
        // Success.
        ShowParentalLock(animated:true);
    }

    private void ShowMessage(string title, string message)
    {
        // Messages appear only on a fully visible shop; during transitions or while hidden they
        // are dropped.
        if (state != ShopState.Visible)
        {
            return;
        }

        MessagePanel.gameObject.SetActive(true);

        // The panel is activated either way, but its text is set only when both Title and Body are
        // assigned.
        if (MessagePanel.Body != null && MessagePanel.Title != null)
        {
            MessagePanel.Body.text = message;
            MessagePanel.Title.text = title;
        }
    }

    private string GetLocalizedString(string key, string defaultValue)
    {
        string value;

        // With no table loaded or the key absent, defaultValue is returned; for example, a table
        // lacking error-title yields Error.
        if (localizedStrings != null && localizedStrings.TryGetValue(key, out value))
        {
            return value;
        }

        return defaultValue;
    }

    private void ShowError(Error error)
    {
        var title = GetLocalizedString("error-title", "Error");
        var message = GetLocalizedString("error-message", "Oops! Something went wrong. Please make sure you’re online and logged into Google Play.");

        ShowMessage(title, message);
    }

    private void CelebratePremiumPurchase()
    {
        // Premium is set before the animation, so the Hide in the completion already keeps the
        // shop button off.
        SharedGameState.Instance.FreemiumState = FreemiumState.Premium;

        System.Action completion = () =>
        {
            // No second animation is needed, since StartPurchaseAnimation has already played the
            // disappear transition.
            Hide( false);
            ShopButton.SetActive(!IsPremium);
        };

        SoundManager.SharedInstance.PlaySoundClip("Shop/Shop-Purchase");

        if (animations != null)
        {
            animations.StartPurchaseAnimation(duration:0.25f, completion:completion);
        }
        else
        {
            completion();
        }
    }

    /// <summary>
    /// Used when the store reports an owned premium: sets the state and hides the shop and button
    /// without the celebration.
    /// </summary>
    private void RestorePremium()
    {
        SharedGameState.Instance.FreemiumState = FreemiumState.Premium;

        Hide( false);
        ShopButton.SetActive(!IsPremium);
    }

    /// <summary>
    /// With shouldHide false the shop's visibility is left as it is, which startup and
    /// OnInitSuccess rely on; the toggle path hides it.
    /// </summary>
    private void RestoreFree(bool shouldHide = true)
    {
        SharedGameState.Instance.FreemiumState = FreemiumState.Free;

        if (shouldHide)
        {
            Hide( false);
        }

        ShopButton.SetActive(!IsPremium);
    }

    private void AttemptOrRestorePurchase()
    {
        // Asking the store first means an already owned premium is celebrated without a new
        // purchase; otherwise the outcome is reported through OnPurchaseSuccess or
        // OnPurchaseFailure.
        bool isPremium = IAPStore.Instance.HasPremium();

        if (isPremium)
        {
            CelebratePremiumPurchase();
        }
        else
        {
            IAPStore.Instance.PurchasePremium();
        }
    }

    #region IPurchaseListener

    public void OnInitSuccess()
    {
        // Same premium check as Start, repeated whenever the store reports initialization.
        if (IAPStore.Instance.HasPremium())
        {
            RestorePremium();
        }
        else
        {
            RestoreFree(shouldHide: false);
        }
    }

    public void OnInitFailure(Error reason)
    {
        Debug.LogError("Shop: OnInitFailure " + reason);

        // Only NotInitialized shows the error panel; any other init failure is only logged.
        if (reason == Error.NotInitialized)
        {
            ShowError(reason); // User is offline.
        }
    }

    public void OnPurchaseSuccess(Product product)
    {
        // A success arriving when premium is already set is neither tracked nor celebrated.
        if (IsPremium)
        {
            return;
        }

        TrackSuccessfulPurchase(product);

        CelebratePremiumPurchase();
    }

    public void OnPurchaseFailure(Error reason)
    {
        Debug.LogError("Shop: OnPurchaseFailure" + reason);

        // A user who cancels the store dialog gets no error panel.
        if (reason != Error.UserCancelled)
        {
            ShowError(reason); // User is online, but something else happened.
        }
    }

    #endregion

    #region Parental Lock

    private void ShowParentalLock(bool animated = true)
    {
        ParentalLock.Show();

        if (animated)
        {
            ParentalLock.CanvasFadeIn(0.1f);
        }
    }

    private void HideParentalLock(bool animated = true)
    {
        // Animated hiding starts a fade with 0.1 and calls Hide after the same 0.1 s, so the lock
        // disappears only once the fade is done; Hide uses the immediate branch.
        if (animated)
        {
            float delay = 0.1f;

            ParentalLock.CanvasFadeOut(delay);
            this.WaitForSecondsAndRun(delay, ParentalLock.Hide);
        }
        else
        {
            ParentalLock.Hide();
        }
    }

    public void ParentalLockAfterStateChange(ParentalLockUnity.State from, ParentalLockUnity.State to)
    {
        // Failure shakes the lock, which is hidden only when ShakingFinished arrives, while
        // Success and Cancelled hide it at once.
        switch (to)
        {
            case ParentalLockUnity.State.Showing:

                // Digits entered on an earlier attempt are cleared each time the lock shows.
                ParentalLock.ResetDigits();

                break;

            case ParentalLockUnity.State.Failure:

                TrackUnlock(success:false);

                ParentalLock.Shake();

                break;

            case ParentalLockUnity.State.Success:

                TrackUnlock(success:true);

                HideParentalLock();

                // Yoyo-ing of the buy panel transition is prevented by the delay between Unlock success and actual purchase UI.
                float buyPanelAnimationDelay = 0.2f;

                // 0.2 s is longer than the 0.1 s fade in HideParentalLock, so the purchase step
                // starts after the lock is gone.
                this.WaitForSecondsAndRun(buyPanelAnimationDelay, AttemptOrRestorePurchase);

                break;

            case ParentalLockUnity.State.Cancelled:

                TrackUnlock(success:false);

                HideParentalLock();

                break;

            case ParentalLockUnity.State.ShakingFinished:

                HideParentalLock();

                break;
        }
    }

    #endregion

    #region Localization

    /// <summary>
    /// The JSON asset maps a locale code to a key-to-text table; the device locale wins, then en,
    /// else null; for a locale fr absent from the file, the en table is returned.
    /// </summary>
    private Dictionary<string, string> LoadLocalizeStringsForLocale(string locale)
    {
        TextAsset asset = Resources.Load<TextAsset>("Shop/Shop-Panel-Strings");

        if (asset == null)
        {
            return null;
        }

        var localeStrings = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(asset.text);

        if (localeStrings.ContainsKey(locale))
        {
            return localeStrings[locale];
        }
        if (localeStrings.ContainsKey(kDefaultLocale))
        {
            return localeStrings[kDefaultLocale];
        }

        return null;
    }

    #endregion

    #region Tracking

    private void TrackSuccessfulPurchase(Product product)
    {
        var eventName = EventName.PurchaseSuccess;
        var context = GetCurrentEventContext();

        string localisedPrice = null;
        string isoCurrency = null;

        // Price and currency fall back to the string missing when the product, its metadata or the
        // currency code is absent.
        if (product != null && product.metadata != null)
        {
            localisedPrice = product.metadata.localizedPrice.ToString();
            if (!string.IsNullOrEmpty(product.metadata.isoCurrencyCode)) // We don't always get this. Android sandbox for instance.
            {
                isoCurrency = product.metadata.isoCurrencyCode;
            }
        }

        var parameters = new Dictionary<string, object>
        {
            { "Location Name", context[0] },
            { "Banner Name", context[1] },
            { "Localised Price", localisedPrice ?? "missing" },
            { "ISO Currency", isoCurrency ?? "missing" }
        };

        MelreDor.Facade.TrackEvent(eventName, parameters, false);
    }

    private void Track(string eventName)
    {
        // Every shop event carries the location and banner from GetCurrentEventContext.
        var context = GetCurrentEventContext();

        var parameters = new Dictionary<string, object>{
            { "Location Name", context[0] },
            { "Banner Name", context[1] }
        };

        MelreDor.Facade.TrackEvent(eventName, parameters, false);
    }

    private void TrackUnlock(bool success)
    {
        var eventName = "Lock Screen - Impression";
        // Success sends yes, while Failure and Cancelled both send no.
        var unlocked = success ? "yes" : "no";

        var parameters = new Dictionary<string, object>
        {
            { "Unlocks", unlocked },
            { "Context", "IAP" }
        };

        MelreDor.Facade.TrackEvent(eventName, parameters, false);
    }

    private string[] GetCurrentEventContext()
    {
        // Returns location then banner: StartScreen gives StartScreen and CharacterHeads, Salon
        // gives Salon and CardboardBox, and any other scene gives two empty strings.
        var scene = SceneManager.GetActiveScene().name;

        switch (scene)
        {
            case "StartScreen":
                return new [] { scene, "CharacterHeads" };
            case "Salon":
                return new [] { scene, "CardboardBox" };

            default:
                return new [] { string.Empty, string.Empty };
        }
    }

    #endregion

    #region Session "Persistence"

    private void UpdateToggleState()
    {
        if (Toggle != null)
        {
            // Setting isOn raises onValueChanged in Unity, so SetPremium is detached meanwhile to
            // keep the sync from triggering a celebration or RestoreFree.
            Toggle.onValueChanged.RemoveListener(SetPremium);
            Toggle.isOn = IsPremium;
            Toggle.onValueChanged.AddListener(SetPremium);
        }
    }

    private void SetPremium(bool value)
    {
        // On turns premium on with the celebration; off returns to free and hides the shop.
        if (value)
        {
            CelebratePremiumPurchase();
        }
        else
        {
            RestoreFree();
        }
    }

    #endregion
    
    #region FingerGestures Dependency
    private void FingerGesturesEnabled(bool enableFingerGestures)
    {
        // With no FingerGestures instance present the call only logs a warning.
        if (FingerGestures.Instance == null)
        {
            Debug.LogWarningFormat("Shop: FingerGesturesEnabled {0} won't execute. FingerGestures is not present.", enableFingerGestures);
            return;
        }

        FingerGestures.Instance.enabled = enableFingerGestures;
    }

    #endregion
}
