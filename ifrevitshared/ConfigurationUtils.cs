/*
 * Reads creation options from meta document objects reached by raw pointers, either as text or as
 * integers. Each typed overload casts its pointer to mDocumentC* and ends in the text reader. The
 * text reader asks Module1.GetMetaOption and uses the default when that returns null. Integer
 * reads map "true" and "false" in any letter case to 1 and 0, parse any other text as invariant
 * digits, and wrap any failure with the key and the raw text. Global option keys and values come
 * straight from Module1.
 */
using System;
using System.Globalization;
using System.Resources;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	public static partial class ConfigurationUtils
	{
		public static unsafe int GetIntCreationOption(mDocumentC* metaObject, string key)
		{
			return GetIntCreationOption(metaObject, key, 0);
		}

		/// <summary>
		/// The default is turned into invariant text, so a missing key parses back to the same
		/// number. With default 0, a missing key gives "0" and then 0; "TRUE" gives 1; "12" gives
		/// 12; "1.5" makes int.Parse throw and lands in the catch below.
		/// </summary>
		public static unsafe int GetIntCreationOption(mDocumentC* metaObject, string key, int defaultValue)
		{
			string text = string.Empty;
			int result;
			try
			{
				text = GetStringCreationOption(metaObject, key, defaultValue.ToString(CultureInfo.InvariantCulture));
				// The boolean words are checked before int.Parse, which would reject them.
				// ToLowerInvariant lets "True" and "TRUE" match as well.
				if (text.ToLowerInvariant() == "true")
				{
					result = 1;
				}
				else
				{
					if (text.ToLowerInvariant() == "false")
					{
						result = 0;
					}
					else
					{
						result = int.Parse(text, CultureInfo.InvariantCulture);
					}
				}
			}
			catch (Exception ex)
			{
				// text still holds the raw option when parsing failed, or stays empty when reading
				// the option itself threw, so the message shows which value broke; the original
				// exception is kept as the inner one.
				throw new Exception(string.Format("CreationOption Error. \nKey: {0}, \nType: System.Int32, \nValue: {1}", key, text), ex);
			}
			return result;
		}

		public static unsafe int GetIntCreationOption(m3dDocumentC* metaObject, string key)
		{
			return GetIntCreationOption(metaObject, key, 0);
		}

		public static unsafe string GetStringCreationOption(m2dDocumentC* metaObject, string key)
		{
			return GetStringCreationOption((mDocumentC*)metaObject, key, string.Empty);
		}

		public static unsafe int GetIntCreationOption(m2dDocumentC* metaObject, string key)
		{
			return GetIntCreationOption(metaObject, key, 0);
		}

		/// <summary>
		/// Same parsing rules as the mDocumentC* overload, but the option text is read by casting
		/// straight to mDocumentC*.
		/// </summary>
		public static unsafe int GetIntCreationOption(m2dDocumentC* metaObject, string key, int defaultValue)
		{
			string text = string.Empty;
			int result = 0;
			try
			{
				text = GetStringCreationOption((mDocumentC*)metaObject, key, defaultValue.ToString(CultureInfo.InvariantCulture));
				if (text.ToLowerInvariant() == "true")
				{
					result = 1;
				}
				else
				{
					if (text.ToLowerInvariant() == "false")
					{
						result = 0;
					}
					else
					{
						result = int.Parse(text, CultureInfo.InvariantCulture);
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("CreationOption Error. \nKey: {0}, \nType: System.Int32, \nValue: {1}", key, text), ex);
			}
			return result;
		}

		public static unsafe int GetIntCreationOption(m3dAsmC* metaObject, string key)
		{
			return GetIntCreationOption(metaObject, key, 0);
		}

		public static unsafe int GetIntCreationOption(m3dPartC* metaObject, string key)
		{
			return GetIntCreationOption(metaObject, key, 0);
		}

		/// <summary>
		/// Reads a creation option of the meta document as text; a missing key gives defaultValue.
		/// </summary>
		public static unsafe string GetStringCreationOption(mDocumentC* metaObject, string key, string defaultValue)
		{
			// Only null from Module1 selects the default; an empty string stored under the key is
			// returned as it is.
			return Module1.GetMetaOption(metaObject, key) ?? defaultValue;
		}

		public static unsafe string GetStringCreationOption(mDocumentC* metaObject, string key)
		{
			return GetStringCreationOption(metaObject, key, string.Empty);
		}

		public static unsafe string GetStringCreationOption(m3dDocumentC* metaObject, string key, string defaultValue)
		{
			return GetStringCreationOption((mDocumentC*)metaObject, key, defaultValue);
		}

		public static unsafe int GetIntCreationOption(m3dDocumentC* metaObject, string key, int defaultValue)
		{
			return GetIntCreationOption((mDocumentC*)metaObject, key, defaultValue);
		}

		public static unsafe int GetIntCreationOption(m3dAsmC* metaObject, string key, int defaultValue)
		{
			return GetIntCreationOption((mDocumentC*)metaObject, key, defaultValue);
		}

		public static unsafe int GetIntCreationOption(m3dPartC* metaObject, string key, int defaultValue)
		{
			return GetIntCreationOption((mDocumentC*)metaObject, key, defaultValue);
		}

		/// <summary>
		/// Keys of a section of the global options that start with prefix, in the order of the
		/// settings file.
		/// </summary>
		public static System.Collections.Generic.IList<string> GetGlobalOptionKeys(string section, string prefix)
		{
			return Module1.GetGlobalOptionKeys(section, prefix);
		}

		/// <summary>
		/// Value of a global option; null when the section has no such key.
		/// </summary>
		public static string GetGlobalOption(string section, string key)
		{
			return Module1.GetGlobalOption(section, key);
		}
	}
}
