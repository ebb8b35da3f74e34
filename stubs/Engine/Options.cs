// Stands in for the catalog engine's global option store: named sections of key/value entries read from
// BelriTiaOptions.xml beside ifrevitshared.dll (format described at the top of that file).
using System;
using System.Collections.Generic;
using System.Xml;

internal unsafe partial class Module1
{
	private static Dictionary<string, List<KeyValuePair<string, string>>> globalOptions;

	private static List<KeyValuePair<string, string>> GlobalSection(string section)
	{
		lock (typeof(Module1))
		{
			if (globalOptions == null)
			{
				var all = new Dictionary<string, List<KeyValuePair<string, string>>>();
				XmlDocument xml = new XmlDocument();
				xml.Load(EngineFile("BelriTiaOptions.xml"));
				foreach (XmlElement s in xml.DocumentElement.SelectNodes("Section")) ReadOptions(all, s.GetAttribute("name"), s);
				globalOptions = all;
			}
			return globalOptions.TryGetValue(section, out var entries) ? entries : new List<KeyValuePair<string, string>>();
		}
	}

	/// <summary>An Option with child Options opens the section "section.key".</summary>
	private static void ReadOptions(Dictionary<string, List<KeyValuePair<string, string>>> all, string section, XmlElement parent)
	{
		if (!all.TryGetValue(section, out var entries)) all[section] = entries = new List<KeyValuePair<string, string>>();
		foreach (XmlElement o in parent.SelectNodes("Option"))
		{
			string key = o.GetAttribute("key");
			entries.Add(new KeyValuePair<string, string>(key, o.GetAttribute("value")));
			if (o.SelectSingleNode("Option") != null) ReadOptions(all, section + "." + key, o);
		}
	}

	/// <summary>The keys of a section that start with prefix, in file order.</summary>
	internal static IList<string> GetGlobalOptionKeys(string section, string prefix)
	{
		var keys = new List<string>();
		foreach (var e in GlobalSection(section)) if (e.Key.StartsWith(prefix, StringComparison.Ordinal)) keys.Add(e.Key);
		return keys;
	}

	internal static string GetGlobalOption(string section, string key)
	{
		foreach (var e in GlobalSection(section)) if (e.Key == key) return e.Value;
		return null;
	}
}
