/*
 * Failure preprocessor for a Revit transaction. It drops all warnings, then calls AddError on the
 * StaticPartData target once for each remaining failure message, except the two joining-disjoint
 * kinds. It rolls the transaction back whenever any message remains.
 */
using System.Runtime.InteropServices.ComTypes;

#pragma warning disable 1591

namespace Rentadex.BelriTia.Revit
{
	public class StaticPartDataFailuresPreprocessor : global::Autodesk.Revit.DB.IFailuresPreprocessor
	{
		public StaticPartDataFailuresPreprocessor(StaticPartData _target)
		{
			target = _target;
		}

		public virtual global::Autodesk.Revit.DB.FailureProcessingResult PreprocessFailures(global::Autodesk.Revit.DB.FailuresAccessor accessor)
		{
			accessor.DeleteAllWarnings();
			global::System.Collections.Generic.IList<global::Autodesk.Revit.DB.FailureMessageAccessor> messages = accessor.GetFailureMessages();
			global::System.Collections.Generic.IEnumerator<global::Autodesk.Revit.DB.FailureMessageAccessor> enumerator = messages.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					global::Autodesk.Revit.DB.FailureMessageAccessor msg = enumerator.Current;
					// Joining-disjoint failures, in both the plain and the warning form, are
					// passed over without an AddError call.
					if (msg.GetFailureDefinitionId() == global::Autodesk.Revit.DB.BuiltInFailures.JoinElementsFailures.JoiningDisjoint)
					{
						continue;
					}
					if (msg.GetFailureDefinitionId() == global::Autodesk.Revit.DB.BuiltInFailures.JoinElementsFailures.JoiningDisjointWarn)
					{
						continue;
					}
					target.AddError();
				}
			}
			finally
			{
				if (enumerator != null)
				{
					enumerator.Dispose();
				}
			}
			// The skipped join messages still count toward this total, so one of them alone causes
			// a rollback even though AddError was never called.
			if (messages.Count > 0)
			{
				return global::Autodesk.Revit.DB.FailureProcessingResult.ProceedWithRollBack;
			}
			else
			{
				return global::Autodesk.Revit.DB.FailureProcessingResult.Continue;
			}
		}

		private StaticPartData target;
	}
}
