using System.Runtime.InteropServices.ComTypes;

#pragma warning disable 1591

namespace Rentadex.BelriTia.Revit
{
	public partial class FailuresDefaultPreprocessor : global::Autodesk.Revit.DB.IFailuresPreprocessor
	{
	}
}
