using UnityEngine;
using MelreDor;

using System.Linq;

public static class LanguageHelpers
{
	// Returns the properly formed locale from the device info

	public static string GetLocalizationCode()
	{
		string lang = MelreDor.Facade.DeviceInfo( )["Language"] as string;
		string region = MelreDor.Facade.DeviceInfo( )["Region"] as string;
        if (lang == "in")
        {
            //special case for Indonesian
            lang = "id";
        }
        if (lang == "zh" || lang == "pt")
		{
			// Region is appended with no separator, so "zh" plus "CN" gives "zhCN".
			return lang + region;
		}
		return lang;
	}
}
