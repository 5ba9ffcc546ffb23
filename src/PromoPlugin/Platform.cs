namespace PromoPlugin
{
	/// <summary>
	/// Store platforms; ServiceUtils.GetPlatform returns one of these as an int.
	/// </summary>
	public enum Platform
	{
		Android,
		iOS,
		WP
	}
}
