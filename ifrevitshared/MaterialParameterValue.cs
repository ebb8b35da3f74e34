/*
 * Immutable name and text value of one material parameter, with units that start as an empty
 * string and can be set later.
 */
namespace Rentadex.BelriTia.Revit
{
	public class MaterialParameterValue
	{
		private string name;
		private string value;
		private string units;

		public MaterialParameterValue(string _name, string _value)
		{
			name = _name;
			value = _value;
			units = string.Empty;
		}

		public string Name => name;

		public string Value => value;

		public string Units
		{
			get { return units; }
			set { units = value; }
		}
	}
}
