using System;
using UnityEngine;

namespace FenveFen
{
    public static class Utils
    {
        /// <summary>
        /// Parses an enum member by its exact name; a name that is not a member throws.
        /// </summary>
        public static T ToEnum<T>(string value) where T : struct
        {
            return (T)Enum.Parse(typeof(T), value);
        }

        /// <summary>
        /// True on the phone players (Android and iPhone), where ads and push news are used.
        /// </summary>
        public static bool IsMobilePlatform()
        {
            return Application.platform == RuntimePlatform.Android
                || Application.platform == RuntimePlatform.IPhonePlayer;
        }
    }
}
