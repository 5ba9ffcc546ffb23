/*
 * Opens the store's publisher listing for the account name from PromoModule, using the platform's
 * deep-link scheme, and logs an OpenPub analytics event with that name.
 */
using System;
using UnityEngine;

using FenveFen;

namespace PromoPlugin
{
	public class OpenPublishserAccount : MonoBehaviour
	{
		const string android_market_url = "market://search?q=pub:";
		const string ios_market_url = "itms-apps://itunes.apple.com/developer/";
		const string wp_market_url = "ms-windows-store:search?publisher=";

		public void Action()
		{
			string acc = PromoModule.Instance.GetPublisher ();
			Application.OpenURL (GetURL (acc));
			AnalyticsManager.LogEvent (AnalyticsEvents.OpenPub, acc);
		}

		/// <summary>
		/// Any platform other than iOS and WP, Android included, gets the Android-style search
		/// address.
		/// </summary>
		string GetURL(string acc_alias)
		{
			switch ((Platform)ServiceUtils.GetPlatform ()) {
			case Platform.iOS:
				return ios_market_url + acc_alias;
			case Platform.WP:
				return wp_market_url + acc_alias;
			}
			return android_market_url + acc_alias;
		}
	}
}
