/*
 * Names a material and carries a list of parameter values for it, plus a flag to skip extended
 * information.
 */
using System.Collections.Generic;

namespace Rentadex.BelriTia.Revit
{
	public class MaterialDesc
	{
		private string materialName;
		private bool skipExtendedInfo;
		private IList<MaterialParameterValue> parameters;

		public MaterialDesc(string name)
		{
			materialName = name;
			skipExtendedInfo = false;
			parameters = new List<MaterialParameterValue>();
		}

		public string Name
		{
			get { return materialName; }
			set { materialName = value; }
		}

		public bool SkipExtendedInfo
		{
			get { return skipExtendedInfo; }
			set { skipExtendedInfo = value; }
		}

		/// <summary>
		/// The list is created once and has no setter, so callers add values to it in place.
		/// </summary>
		public IList<MaterialParameterValue> Parameters => parameters;
	}
}
