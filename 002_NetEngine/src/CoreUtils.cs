/*
 * Static helpers exposed to Lua for platform and language queries, Unix-epoch time arithmetic,
 * layer-mask tests, resource cleanup and localization of tagged text. The static constructor
 * builds one shared text formatter and registers LocalizeTagFormatter for the ClientContent tag.
 * FormatLocalizeTags then sends each such tag through Localize.GetValueFormat.
 */
using SLua;
using UnityEngine;
using System;
using System.Collections.Generic;
using NorbeMex;
using ULocalization;
using System.Linq;

[CustomLuaClass]
public class CoreUtils
{
    static CustomTextFormatter _textFormatter;

    static DateTime UTC_ZERO = new DateTime(1970, 1, 1);

    static CoreUtils() {
        _textFormatter = new CustomTextFormatter();
        _textFormatter.AddTagFormatter("ClientContent", LocalizeTagFormatter);
    }

    public static RuntimePlatform simulatePlatform {
        get {
            return RuntimePlatform.Android;
        }
    }

    public static string systemLanguage {
        get {
            return Application.systemLanguage.ToString();
        }
    }

    public static int systemTimeZone {
        get {
            // The %z format gives the signed hour offset without padding, so UTC+8 yields "+8" and
            // parses to 8. Minutes of half-hour zones are dropped, and a failed parse leaves 0.
            var result = DateTime.Now.ToString("%z");
            int timeZone = 0;
            int.TryParse(result, out timeZone);
            return timeZone;
        }
    }

    public static bool developmentBuild {
        get {
            return false;
        }
    }

    public static string LanguageStr(SystemLanguage lan) {
        return lan.ToString();
    }

    public static string Format(string value, params string[] ps) {
        return string.Format(value, ps);
    }

    public static double GetUTCTimeSeconds() {
        return (DateTime.UtcNow- UTC_ZERO).TotalSeconds;
    }

    public static string FormatTimeFromSeconds(double seconds, string format) {
        var ts = TimeSpan.FromSeconds(seconds);
        // Adds the seconds to the Unix epoch with no time zone shift, so 90 seconds with format
        // HH:mm:ss gives 00:01:30.
        return (UTC_ZERO + ts).ToString(format);
    }

    public static string FormatLocalizeTags(string text) {
        try {
            return _textFormatter.Format(text, null);
        } catch (Exception ex) {
            Debug.LogException(ex);
            // On any formatting error the input text is returned unchanged after logging.
            return text;
        }
    }

    static string LocalizeTagFormatter(TagGenerator.TagInfo tag) {
        var ps = new List<string>();
        int index = 0;
        for (;;) {
            // Reads P0, P1 and so on in order and stops at the first missing one, so a tag with P0
            // and P2 but no P1 passes only P0.
            var value = tag.GetValue("P" + index);
            if (value == null) {
                break;
            }
            ps.Add(value);
            index += 1;
        }

        return Localize.GetValueFormat(tag.tagValue, ps.ToArray());
    }

    public static bool IsLayerInMask(int layer, int mask) {
        // True only when the layer's bit is already set in the mask; for example, layer 3 with
        // mask 8 gives 8 | 8 == 8.
        return mask == (mask | (1 << layer));
    }

	public static void GC() {
		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
	}
		
    public static UnityEngine.Object[] FindObjectsOfTypeAll(Type type) {
        return Resources.FindObjectsOfTypeAll(type);
    }
}
