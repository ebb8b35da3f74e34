/*
 * Converts a material parameter's text value before it is written; the identity version returns
 * the text unchanged and ignores the document.
 */
using System;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	public abstract class MaterialValueConverter
	{
		public abstract string Convert(Document document, string orgValue);
	}

	/// <summary>
	/// Passes the value through unchanged.
	/// </summary>
	public class MaterialIdentityValueConverter : MaterialValueConverter
	{
		public override string Convert(Document document, string orgValue)
		{
			return orgValue;
		}
	}
}
