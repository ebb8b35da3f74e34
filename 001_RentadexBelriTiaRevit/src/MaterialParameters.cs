using System.Collections.Generic;

namespace Rentadex.BelriTia.Revit
{
	public static partial class MaterialParameters
	{
		private static IList<MaterialParameterDesc> parameters;

		/// <summary>
		/// Built once per process from the "MatClass" option keys, so config changes need a
		/// restart.
		/// </summary>
		static MaterialParameters()
		{
			parameters = new List<MaterialParameterDesc>();
			foreach (var key in ConfigurationUtils.GetGlobalOptionKeys("MatClass", ""))
			{
				var parameterDesc = CreateParameter(key);
				parameters.Add(parameterDesc);
			}
		}
	}
}
