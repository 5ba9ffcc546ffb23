using UnityEngine;

namespace PromoPlugin
{
	public static class ServiceUtils
	{
		/// <summary>
		/// The store platform of the running player, as (int)Platform: Windows phones run the ARM
		/// store player, and players other than iPhone and Windows use the Android store.
		/// </summary>
		public static int GetPlatform()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
					return (int)Platform.iOS;
				case RuntimePlatform.WSAPlayerARM:
					return (int)Platform.WP;
				default:
					return (int)Platform.Android;
			}
		}

		/// <summary>
		/// Two-letter code of the game's current language, as the store pages take it.
		/// </summary>
		public static string GetCurrentLocale()
		{
			switch (Languages.GetLanguage())
			{
				case Languages.Language.Russian:
					return "ru";
				default:
					return "en";
			}
		}
	}
}
