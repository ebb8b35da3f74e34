using System;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Turns a raw text value into the form a setter expects, given the target document.
	/// </summary>
	public abstract class MaterialValueConverter
	{
		public abstract string Convert(Document document, string orgValue);
	}
}
