/*
 * PackageInfo names an app to look up; PackageData carries the result and adds the icon texture,
 * and its second constructor copies the three text fields from a PackageInfo.
 */
using UnityEngine;

namespace PromoPlugin
{
	public struct PackageInfo
	{
		public string app_bundle;
		public string app_alias;
		public string app_name;

		/// <summary>
		/// Omitted arguments become empty strings; default(PackageInfo) still has null fields.
		/// </summary>
		public PackageInfo(string bundle = "", string alias = "", string _name = "")
		{
			app_bundle = bundle;
			app_name = _name;
			app_alias = alias;
		}
	}

	public class PackageData
	{
		public string app_bundle;
		public string app_alias;
		[Tooltip("Use english by default")] public string app_name;
		public Texture2D app_icon;

		public PackageData(string bundle = "", string alias = "", string _name = "", Texture2D icon = null)
		{
			app_name = _name;
			app_alias = alias;
			app_bundle = bundle;
			app_icon = icon;
		}

		public PackageData(PackageInfo info, Texture2D icon = null)
		{
			app_bundle = info.app_bundle;
			app_alias = info.app_alias;
			app_name = info.app_name;
			app_icon = icon;
		}
	}
}
