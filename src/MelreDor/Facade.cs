/*
 * Exposes Controller.Instance through static members so callers need no reference to the
 * controller. Event accessors add or remove handlers on the matching controller event under one
 * shared lock, but only while Controller.Instance evaluates true; otherwise the handler is dropped
 * without error. Analytics, movie and web view calls go straight to Controller.Instance or its
 * Native and Analytics members with no such check, so the controller must exist first. DeviceInfo
 * builds its dictionary once and returns that same object afterwards.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;


namespace MelreDor
{
	/**
	Is crucial that this class just keep references to the Controller instance.
	The idea of Facade class is that UnityEditor doesn't throw a huge of errors and warnings
	when Facade has references to assembly from iOS and Android
	*/
	public class Facade
	{
		/// <summary>
		/// Single lock shared by every event accessor, so subscribe and unsubscribe calls on any
		/// forwarded event are serialized against each other.
		/// </summary>
		private static System.Object Lock = new System.Object ();
		/// <summary>
		/// Prepended by both TrackEvent overloads: "Purchase" is sent as "[In App]-Purchase" unless
		/// addInAppPrefix is false.
		/// </summary>
		private static string InAppPrefix = "[In App]-";
		/// <summary>
		/// Cache filled on the first DeviceInfo call; it stays null until then.
		/// </summary>
		private static Dictionary<string,object> deviceInfo = null;

		#region Direct to Controller
		/// <summary>
		/// Forwards to the controller event of the same name. If Controller.Instance is missing or
		/// destroyed at subscription time, the handler is never attached, and a later remove is
		/// skipped in the same way.
		/// </summary>
		public static event System.Action OnPromoWebViewWillAppear {
			add {
				if (Controller.Instance) {
					lock (Lock) {
						Controller.Instance.OnPromoWebViewWillAppear += value;
					}
				}
			}

			remove {
				if (Controller.Instance) {
					lock (Lock) {
						Controller.Instance.OnPromoWebViewWillAppear -= value;
					}
				}

			}

		}

		public static event System.Action OnPromoWebViewDidDisappear {
			add {
				if (Controller.Instance) {
					lock (Lock) {
						Controller.Instance.OnPromoWebViewDidDisappear += value;
					}
				}
			}

			remove {
				if (Controller.Instance) {
					lock (Lock) {
						Controller.Instance.OnPromoWebViewDidDisappear -= value;
					}
				}
			}

		}

		public static event System.Action OnParentsWebViewWillAppear {
			add {
				if (Controller.Instance) {
					lock (Lock) {
						Controller.Instance.OnParentsWebViewWillAppear += value;
					}
				}
			}

			remove {
				if (Controller.Instance) {
					lock (Lock) {
						Controller.Instance.OnParentsWebViewWillAppear -= value;
					}
				}

			}

		}

		public static event System.Action OnParentsWebViewDidDisappear {
			add {
				if (Controller.Instance) {
					lock (Lock) {
						Controller.Instance.OnParentsWebViewDidDisappear += value;
					}
				}
			}
			remove {
				if (Controller.Instance) {
					lock (Lock) {
						Controller.Instance.OnParentsWebViewDidDisappear -= value;
					}
				}
			}

		}

		public static event System.Action OnWebViewWillAppear {
			add {
				if (Controller.Instance) {
					lock (Lock) {
						Controller.Instance.OnWebViewWillAppear += value;
					}
				}
			}
			remove {
				if (Controller.Instance) {
					lock (Lock) {
						Controller.Instance.OnWebViewWillAppear -= value;
					}
				}
			}
		}

		public static event System.Action OnWebViewDidDisappear {
			add {
				if (Controller.Instance) {
					lock (Lock) {
						Controller.Instance.OnWebViewDidDisappear += value;
					}
				}
			}
			remove {
				if (Controller.Instance) {
					lock (Lock) {
						Controller.Instance.OnWebViewDidDisappear -= value;
					}
				}
			}
		}

		/// <summary>
		/// Same forwarding as the other events, but handlers must match the controller's
		/// Controller.WebNavigationCallback delegate.
		/// </summary>
		public static event Controller.WebNavigationCallback OnWebNavigation {
			add {
				if (Controller.Instance) {
					lock (Lock) {
						Controller.Instance.OnWebNavigation += value;
					}
				}
			}
			remove {
				if (Controller.Instance) {
					lock (Lock) {
						Controller.Instance.OnWebNavigation -= value;
					}
				}
			}
		}

		/// <summary>
		/// Forwards to the controller's DeferOpenWebView event using its
		/// Controller.DeferOpenWebCallback signature.
		/// </summary>
		public static event Controller.DeferOpenWebCallback DeferOpenWebView {
			add {
				if (Controller.Instance) {
					lock (Lock) {
						Controller.Instance.DeferOpenWebView += value;
					}
				}
			}
			remove {
				if (Controller.Instance) {
					lock (Lock) {
						Controller.Instance.DeferOpenWebView -= value;
					}
				}
			}
		}
			

		/// <summary>
		/// Prefixes the name when asked, then hands it to the controller's analytics with no extra
		/// data. It dereferences Controller.Instance without the check the event accessors use.
		/// </summary>
		public static void TrackEvent (string eventName, bool addInAppPrefix = true)
		{
			if (addInAppPrefix) {
				eventName = InAppPrefix + eventName;
			}
			Controller.Instance.Analytics.TrackEvent (eventName);
		}

		/// <summary>
		/// Native is read before the cache check, so Controller.Instance is needed even on cached
		/// calls. Values are captured once, so later changes such as orientation or connection type
		/// are not reflected, and every caller gets the same dictionary object.
		/// </summary>
		public static Dictionary<string,object> DeviceInfo ()
		{
			Native n = Controller.Instance.Native;
			if (deviceInfo == null) {
				deviceInfo = new Dictionary<string, object> ();
				deviceInfo.Add ("TotalMemory", n.TotalMemory);
				deviceInfo.Add ("BundleId", n.BundleId);
				deviceInfo.Add ("BundleVersion", n.BundleVersion);
				deviceInfo.Add ("BundleVersionCode", n.BundleVersionCode);
				deviceInfo.Add ("InternetConnectionType", n.InternetConnectionType);
				deviceInfo.Add ("Language", n.Language);
				deviceInfo.Add ("Locale", n.Locale);
				deviceInfo.Add ("OperatingSystem", n.OperatingSystem);
				deviceInfo.Add ("OperatingSystemVersion", n.OperatingSystemVersion);
				// Platform and ScreenOrientation are stored as their ToString text; the other
				// entries keep the types Native returns.
				deviceInfo.Add ("Platform", n.Platform.ToString ());
				deviceInfo.Add ("PlatformFeatures", n.PlatformFeatures); 
				deviceInfo.Add ("Region", n.Region);
				deviceInfo.Add ("ScreenDensity", n.ScreenDensity);
				deviceInfo.Add ("ScreenOrientation", n.ScreenOrientation.ToString ());
				deviceInfo.Add ("ScreenHeight", n.ScreenHeight);
				deviceInfo.Add ("ScreenWidth", n.ScreenWidth);
				deviceInfo.Add ("ScreenAdjustedHeight", n.ScreenAdjustedHeight);
				deviceInfo.Add ("ScreenAdjustedWidth", n.ScreenAdjustedWidth);
				deviceInfo.Add ("TimeZone", n.TimeZone);
				deviceInfo.Add ("UrlScheme", n.UrlScheme);
				deviceInfo.Add ("VendorId", n.VendorId); 
				// The SDK version comes from Version.Current, not from Native.
				deviceInfo.Add ("MelredorSdkVersion", Version.Current); 
				deviceInfo.Add ("AndroidDeviceArchitecture", n.AndroidDeviceArchitecture);
			}
			return deviceInfo;
		}

		/// <summary>
		/// Same prefix rule as the overload above, passing eventInfo along to analytics.
		/// </summary>
		public static void TrackEvent (string eventName, Dictionary<string,object> eventInfo, bool addInAppPrefix = true)
		{
			if (addInAppPrefix) {
				eventName = InAppPrefix + eventName;
			}
			Controller.Instance.Analytics.TrackEvent (eventName, eventInfo);
		}

		/// <summary>
		/// This method and the movie and web view methods below pass their arguments unchanged to
		/// Controller.Instance.Native.
		/// </summary>
		public static void PlayIntroMovie (string filename)
		{
			Controller.Instance.Native.PlayIntroMovie (filename);
		}

		public static void PlayMovie(string path, Color backgroundColor, float startTime = 0, bool aspectFit = true, bool isStreamingAsset = true)
		{
			Controller.Instance.Native.PlayMovie(path, backgroundColor, startTime, aspectFit, isStreamingAsset);
		}

		public static void OpenWebView (string url)
		{
			Controller.Instance.Native.OpenWebView (url);
		}

		public static void OpenNativeWebView (string url)
		{
			Controller.Instance.Native.OpenNativeWebView (url);
		}

		public static void CloseWebView ()
		{
			Controller.Instance.Native.CloseWebView ();
		}

		/// <summary>
		/// Reads the controller's ProductInfo on each call, with no caching, unlike DeviceInfo.
		/// </summary>
		public static TelvelixPlatform.ProductInfo ProductInfo ()
		{
			return Controller.Instance.ProductInfo;
		}

		/// <summary>
		/// This must be called from the Native class of each platform.
		/// If the controller is not created, we don't do anything then.
		/// </summary>
		public static void OnApplicationStart ()
		{
			if (Controller.Instance) {
				Controller.Instance.OnApplicationStart ();
			}
		}

		/// <summary>
		/// Guarded like OnApplicationStart: with no live controller the call does nothing. animated
		/// defaults to false.
		/// </summary>
		public static void ShowGUI (bool animated = false)
		{
			if (Controller.Instance) {
				Controller.Instance.ShowGUI (animated);
			}
		}

		/// <summary>
		/// Mirrors ShowGUI, with the same guard and default.
		/// </summary>
		public static void HideGUI (bool animated = false)
		{
			if (Controller.Instance) {
				Controller.Instance.HideGUI (animated);
			}
		}

		#endregion
	}
}
