// Stand-in for the MelreDor SDK, the maker's native SDK behind MelreDor/Facade.cs (Controller, Native,
// Analytics, Version; TelvelixPlatform.ProductInfo). Controller.Instance is a persistent component made on
// first use. Native answers from this machine (language and region from the current culture, screen from
// Screen, a vendor id kept in a file under persistentDataPath); Analytics logs each event with its values;
// the news panel, web views and movies log what they were asked to show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using UnityEngine;

namespace MelreDor
{
    public static class Version
    {
        public const string Current = "stand-in";
    }

    public class Controller : MonoBehaviour
    {
        public delegate void WebNavigationCallback(string url);
        public delegate void DeferOpenWebCallback(string url);

        static Controller instance;

        public static Controller Instance
        {
            get
            {
                if (!instance) instance = FindObjectOfType<Controller>();
                if (!instance)
                {
                    var go = new GameObject("MelreDor");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<Controller>();
                }
                return instance;
            }
        }

#pragma warning disable CS0067 // the promo and parents web views, navigation and deferral: nothing here opens them
        public event Action OnPromoWebViewWillAppear;
        public event Action OnPromoWebViewDidDisappear;
        public event Action OnParentsWebViewWillAppear;
        public event Action OnParentsWebViewDidDisappear;
        public event Action OnWebViewWillAppear;
        public event Action OnWebViewDidDisappear;
        public event WebNavigationCallback OnWebNavigation;
        public event DeferOpenWebCallback DeferOpenWebView;
#pragma warning restore CS0067

        Native native;
        public Native Native => native ??= new Native(this);
        public Analytics Analytics { get; } = new Analytics();
        public TelvelixPlatform.ProductInfo ProductInfo { get; } = new TelvelixPlatform.ProductInfo();
        public bool IsGUIShowing { get; private set; }

        void Awake()
        {
            if (!instance) instance = this;
        }

        public void OnApplicationStart() { }

        public void ShowGUI(bool animated)
        {
            if (!IsGUIShowing) Engine.Log("news panel: shown" + (animated ? " (animated)" : ""));
            IsGUIShowing = true;
        }

        public void HideGUI(bool animated)
        {
            if (IsGUIShowing) Engine.Log("news panel: hidden" + (animated ? " (animated)" : ""));
            IsGUIShowing = false;
        }

        internal void WebViewOpened(string url)
        {
            OnWebViewWillAppear?.Invoke();
            Engine.Log("web view: opened " + url);
        }

        internal void WebViewClosed()
        {
            Engine.Log("web view: closed");
            OnWebViewDidDisappear?.Invoke();
        }
    }

    public class Analytics
    {
        public void TrackEvent(string eventName) => TrackEvent(eventName, null);

        public void TrackEvent(string eventName, Dictionary<string, object> eventInfo)
        {
            string values = eventInfo == null ? "{}" : "{" + string.Join(", ", eventInfo.Select(kv => kv.Key + "=" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture))) + "}";
            Engine.Log("analytics: " + eventName + " " + values);
        }
    }

    public class Native
    {
        readonly Controller controller;
        string vendorId;

        internal Native(Controller controller) { this.controller = controller; }

        public long TotalMemory => GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024);
        public string BundleId => Application.bundleIdentifier;
        public string BundleVersion => Application.version;
        public int BundleVersionCode => 1;
        public string InternetConnectionType => NetworkInterface.GetIsNetworkAvailable() ? "Ethernet" : "None";
        public string Language => LanguageOf(CultureInfo.CurrentUICulture);
        public string Region => RegionOf(CultureInfo.CurrentCulture);
        public string Locale => CultureInfo.CurrentCulture.Name.Replace('-', '_');
        public string OperatingSystem => RuntimeInformation.OSDescription;
        public string OperatingSystemVersion => Environment.OSVersion.Version.ToString();
        public RuntimePlatform Platform => Application.platform;
        public string PlatformFeatures => "";
        public float ScreenDensity => Screen.dpi / 160f;
        public string ScreenOrientation => Screen.width >= Screen.height ? "Landscape" : "Portrait";
        public int ScreenHeight => Screen.height;
        public int ScreenWidth => Screen.width;
        public int ScreenAdjustedHeight => ScreenDensity > 0f ? (int)(Screen.height / ScreenDensity) : Screen.height;
        public int ScreenAdjustedWidth => ScreenDensity > 0f ? (int)(Screen.width / ScreenDensity) : Screen.width;
        public string TimeZone => TimeZoneInfo.Local.Id;
        public string UrlScheme => "";
        public string AndroidDeviceArchitecture => RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant();

        public string VendorId
        {
            get
            {
                if (vendorId != null) return vendorId;
                string file = Path.Combine(Application.persistentDataPath, "melredor-vendor-id");
                if (File.Exists(file)) vendorId = File.ReadAllText(file).Trim();
                if (string.IsNullOrEmpty(vendorId))
                {
                    vendorId = Guid.NewGuid().ToString().ToUpperInvariant();
                    Directory.CreateDirectory(Application.persistentDataPath);
                    File.WriteAllText(file, vendorId);
                }
                return vendorId;
            }
        }

        // The invariant culture is English without a country.
        static string LanguageOf(CultureInfo c) => c.Equals(CultureInfo.InvariantCulture) ? "en" : c.TwoLetterISOLanguageName;

        static string RegionOf(CultureInfo c)
        {
            if (c.Equals(CultureInfo.InvariantCulture)) return "";
            try { return new RegionInfo(c.IsNeutralCulture ? CultureInfo.CreateSpecificCulture(c.Name).Name : c.Name).TwoLetterISORegionName; }
            catch (ArgumentException) { return ""; }
        }

        public void PlayIntroMovie(string filename) => Engine.Log("movie: playing intro " + filename);

        public void PlayMovie(string path, Color backgroundColor, float startTime, bool aspectFit, bool isStreamingAsset) =>
            Engine.Log("movie: playing " + path + (startTime > 0f ? " from " + startTime.ToString(CultureInfo.InvariantCulture) + " s" : ""));

        public void OpenWebView(string url) => controller.WebViewOpened(url);
        public void OpenNativeWebView(string url) => controller.WebViewOpened(url);
        public void CloseWebView() => controller.WebViewClosed();
    }
}

namespace TelvelixPlatform
{
    public class ProductInfo { }
}
