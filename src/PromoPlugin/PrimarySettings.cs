namespace PromoPlugin
{
	public static class PrimarySettings
	{
		/// <summary>
		/// When true, MarketBridge reads the app's name from its store page as well as the icon.
		/// </summary>
		public static bool receive_app_name = true;
	}
}
