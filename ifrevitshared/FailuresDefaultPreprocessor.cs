using System.Runtime.InteropServices.ComTypes;

#pragma warning disable 1591

namespace Rentadex.BelriTia.Revit
{
	public partial class FailuresDefaultPreprocessor : global::Autodesk.Revit.DB.IFailuresPreprocessor
	{
		/// <summary>
		/// Drops all warnings; any failure left (an error) rolls the transaction back.
		/// </summary>
		public virtual global::Autodesk.Revit.DB.FailureProcessingResult PreprocessFailures(global::Autodesk.Revit.DB.FailuresAccessor accessor)
		{
			accessor.DeleteAllWarnings();
			if (accessor.GetFailureMessages().Count > 0)
			{
				return global::Autodesk.Revit.DB.FailureProcessingResult.ProceedWithRollBack;
			}
			return global::Autodesk.Revit.DB.FailureProcessingResult.Continue;
		}
	}
}
