/*
 * Fetches an app's public store page for the running platform, cuts the app name and icon address
 * out of the HTML between fixed opening and closing markers, downloads the icon, and reports the
 * result as a PackageData. EnqueItems starts one GetPackageDataOneShot coroutine per PackageInfo.
 * Each one builds the page address with GetMarketURL, parses it with GetApplicationName and
 * GetIconURL, then notifies OnDataReceived subscribers and an optional callback. The shared
 * in_progress counter blocks a new batch until every running coroutine ends.
 * ServiceUtils.GetPlatform is re-read on every call to choose markers and addresses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace PromoPlugin
{
	public class MarketBridge : MonoBehaviour
	{
		/// <summary>
		/// FormatIconURL puts this in front of extracted icon addresses on every platform except
		/// iOS.
		/// </summary>
		const string protocol_alias = "http:";

		// format filter

		const string android_app_icon_tag = "<img class=\"cover-image\" src=\"";
		const string android_app_icon_tag_close = "\"";

		const string ios_app_icon_header = "class=\"lockup product application";
		const string ios_app_icon_tag = "src-swap-high-dpi=\"";
		const string ios_app_icon_tag_close = "\"";

		const string wp_app_icon_tag_1 = "<img class=\"cli_image m-b-lg srv_screenshot srv_microdata\" itemprop=\"screenshot\" src=\"";
		const string wp_app_icon_tag_close_1 = "?w=100&amp;h=100&amp;q=60";

		/// <summary>
		/// GetIconTag uses this pair on WP; matching stops at the closing marker, so the returned
		/// address excludes that size query.
		/// </summary>
		const string wp_app_icon_tag_2 = "<meta property=\"og:image\" content=\"";
		const string wp_app_icon_tag_close_2 = "?w=150&amp;h=150&amp;q=60";

		const string android_app_name_tag = "<div class=\"id-app-title\" tabindex=\"0\">";
		const string android_app_name_tag_close = "</div>";

		const string ios_app_name_tag = "<h1 itemprop=\"name\">";
		const string ios_app_name_tag_close = "</h1>";

		const string wp_app_name_tag = "<h1 id=\"page-title\" class=\"header-small m-v-n srv_title srv_microdata\" itemprop=\"name\">";
		const string wp_app_name_tag_close = "</h1>";

		// url string

		const string android_market_url = "https://play.google.com/store/apps/details?id=";
		const string ios_market_url_1 = "https://itunes.apple.com/";
		const string ios_market_url_2 = "app/";
		const string wp_market_url_1 = "https://www.microsoft.com/";
		const string wp_market_url_2 = "store/phoneappid/";

		const string android_market_app_url = "market://details?id=";
		const string ios_market_app_url = "itms-apps://itunes.apple.com/app/";
		const string wp_market_app_url = "ms-windows-store:navigate?appid=";

		/// <summary>
		/// Signature for OnDataReceived subscribers: app_bundle first, then the parsed data, whose
		/// name is empty and icon null when a download failed or was skipped.
		/// </summary>
		public delegate void Action (string app_bundle, PackageData info);
		public delegate void EditorAction(PackageData info);

		public static MarketBridge Instance = null;		
		/// <summary>
		/// Count of GetPackageDataOneShot coroutines started but not finished; EnqueItems starts a
		/// batch only while it is zero or less.
		/// </summary>
		int in_progress = 0;

		private static Action dataReceivedHandlers;

		/// <summary>
		/// add and remove are marked Synchronized, so concurrent subscriptions are serialized; on
		/// these static accessors the lock is taken on the type.
		/// </summary>
		public static event Action OnDataReceived
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				dataReceivedHandlers += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				dataReceivedHandlers -= value;
			}
		}

		void Awake ()
		{        
			// Unity's object test treats a destroyed instance as false, so a later MarketBridge
			// takes over once the first is destroyed; otherwise the first one to wake stays.
			if (!MarketBridge.Instance) {
				MarketBridge.Instance = this;
			}
		}

		/// <summary>
		/// Icons narrower than this many pixels are dropped and reported as null.
		/// </summary>
		float min_icon_width = 100f;

		/// <summary>
		/// Each item waits 0.1 s per index before its request, so the third item (i = 2) waits 0.2
		/// s; every result is announced to OnDataReceived.
		/// </summary>
		public void EnqueItems(PackageInfo[] package_info, float delay = 0f, bool override_locale = false)
		{
			if (in_progress <= 0)
			{
				for (int i = 0, count = package_info.Length; i < count; i++)
				{
					StartCoroutine(GetPackageDataOneShot(package_info[i], null, true, override_locale, i * 0.1f));
				}
			}
			else if (PromoModule.debug)
			{
				Debug.Log("PromoModule: There still " + in_progress + " downloads in progress");
			}
		}

		/// <summary>
		/// Returns the text between the first opening name marker and the next closing marker, e.g.
		/// '&lt;h1 itemprop="name"&gt;Foo&lt;/h1&gt;' on iOS gives Foo. The result is empty if a
		/// marker is missing or the name is empty. It is also empty on an unlisted platform: the
		/// empty marker matches at 0, so end is not after beg.
		/// </summary>
		static string GetApplicationName (string txt)
		{
			string name_beg = GetNameTag (false);
			int beg = txt.IndexOf (name_beg);
			if (beg >= 0) {
				beg += name_beg.Length;
				int end = txt.IndexOf (GetNameTag (true), beg);
				if (end > beg) {
					return txt.Substring (beg, end - beg);
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Applies the same cut as GetApplicationName using the icon markers, then FormatIconURL;
		/// returns empty when nothing matches.
		/// </summary>
		static string GetIconURL (string txt)
		{
			string found_url = string.Empty;
			string tag = GetIconTag (false);
			// On iOS the search starts at the product lockup header, so the app's own icon is
			// matched and not an earlier image on the page; a page without that header gives no icon.
			int header_start = (ServiceUtils.GetPlatform () == (int)Platform.iOS) ? txt.IndexOf (ios_app_icon_header) : 0;
			int beg = (header_start < 0) ? -1 : txt.IndexOf (tag, header_start);
			if (beg >= 0) {
				beg += tag.Length;
				int end = txt.IndexOf (GetIconTag(true), beg);
				if (end > beg) {
					found_url = FormatIconURL(txt.Substring (beg, end - beg));
					// hack for Android
					if (ServiceUtils.GetPlatform () == (int)Platform.Android) {
						found_url = found_url.Replace ("=w300-rw", "=w300");
					}
				}
			}

			return found_url;
		}

		/// <summary>
		/// Builds the web store page address; with locale_override the current locale goes in as a
		/// query parameter on Android, and as a path segment before the app part on iOS and WP.
		/// Unlisted platforms give an empty string.
		/// </summary>
		public static string GetMarketURL (string app_alias, bool locale_override)
		{
			string url = string.Empty;

			switch ((Platform)ServiceUtils.GetPlatform ()) {
			case Platform.Android:
				url = android_market_url + app_alias + (!locale_override ? string.Empty : "&hl=" + ServiceUtils.GetCurrentLocale ());
				break;
			case Platform.iOS:
				url = ios_market_url_1 + (!locale_override ? string.Empty : ServiceUtils.GetCurrentLocale () + "/") + ios_market_url_2 + app_alias;
				break;
			case Platform.WP:
				url = wp_market_url_1 + (!locale_override ? string.Empty : ServiceUtils.GetCurrentLocale () + "/") + wp_market_url_2 + app_alias;
				break;
			}
			return url;
		}

		/// <summary>
		/// Gives the deep-link address that opens the store app itself, unlike the web page from
		/// GetMarketURL; empty on unlisted platforms.
		/// </summary>
		public static string GetAppMarketURL (string app_alias)
		{
			string url = string.Empty;
			switch ((Platform)ServiceUtils.GetPlatform ()) {
			case Platform.Android:
				url = android_market_app_url + app_alias;
				break;
			case Platform.iOS:
				url = ios_market_app_url + app_alias;
				break;
			case Platform.WP:
				url = wp_market_app_url + app_alias;
				break;
			}
			return url;
		}

		public static string FormatAppAlias (string app_alias)
		{
			return app_alias;
		}

		/// <summary>
		/// Returns the opening marker, or the closing one when close is true; both are empty on an
		/// unlisted platform.
		/// </summary>
		public static string GetIconTag (bool close)
		{
			string tag = string.Empty;
			switch ((Platform)ServiceUtils.GetPlatform ()) {
			case Platform.Android:
				tag = !close ? android_app_icon_tag : android_app_icon_tag_close;
				break;
			case Platform.iOS:
				tag = !close ? ios_app_icon_tag : ios_app_icon_tag_close;
				break;
			case Platform.WP:
				tag = !close ? wp_app_icon_tag_2 : wp_app_icon_tag_close_2;
				break;
			}
			return tag;
		}

		/// <summary>
		/// iOS addresses are kept as extracted; other platforms get protocol_alias prepended.
		/// </summary>
		public static string FormatIconURL(string found_url)
		{
			if (ServiceUtils.GetPlatform () != (int)Platform.iOS) {
				found_url = protocol_alias + found_url;
			}
			return found_url;
		}

		public static string GetNameTag (bool close)
		{
			string tag = string.Empty;
			switch ((Platform)ServiceUtils.GetPlatform ()) {
			case Platform.Android:
				tag = !close ? android_app_name_tag : android_app_name_tag_close;
				break;
			case Platform.iOS:
				tag = !close ? ios_app_name_tag : ios_app_name_tag_close;
				break;
			case Platform.WP:
				tag = !close ? wp_app_name_tag : wp_app_name_tag_close;
				break;
			}
			return tag;
		}

		#region market routine

		public IEnumerator GetPackageDataOneShot (PackageInfo package_info, EditorAction call = null, 
		                                          bool announce = true, bool override_locale = false, float delay = 0f)
		{
			// Counted before the delay, so an item still waiting to start already blocks a new
			// EnqueItems batch.
			in_progress++;
			if (delay > 0f)
			{
				yield return new WaitForSeconds(delay);
			}

			string url = GetMarketURL (package_info.app_alias, override_locale);

			WWW www = new WWW (url);
			string app_name = string.Empty;

			Texture2D icon = null;

			// Waits for the page download; the same variable then holds the icon request.
			yield return www;

			if (!string.IsNullOrEmpty (www.error)) {
				if (PromoModule.debug) {
					Debug.LogWarning ("PromoModule: Request error=" + www.error + "\nURL=" + url);
				}
			} else if (www.text.Length > 0) {
				// When name parsing is off, app_name stays empty.
				if (PrimarySettings.receive_app_name) {
					app_name = GetApplicationName (www.text);
				}
				string icon_url = GetIconURL (www.text);

				// Reached only when the page loaded without error and with text; otherwise the
				// name stays empty and the icon null.
				www = new WWW (icon_url);
				yield return www;

				if (!string.IsNullOrEmpty (www.error)) {
					if (PromoModule.debug) {
						Debug.LogWarning("PromoModule: Request error URL=" + icon_url + " error = " + www.error);
					}
				} else if (www.texture.width >= min_icon_width) {
					icon = www.texture;
				}
			}
			// Decremented before the callbacks run, so when this was the last running item a
			// handler may start a new batch.
			in_progress--;

			if (announce && dataReceivedHandlers != null)
			{
				// Subscribers and call each receive their own PackageData, and both are notified
				// even after a failed request.
				dataReceivedHandlers (package_info.app_bundle, new PackageData (package_info.app_bundle, package_info.app_alias, app_name, icon));
			}

			if (call != null)
			{
				call (new PackageData (package_info.app_bundle, package_info.app_alias, app_name, icon));
			}
		}

		#endregion
	}
}
