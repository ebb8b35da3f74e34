/*
 * Mutable record of one named attribute: a text value with its units, group and origin, plus a
 * locked flag, each set independently.
 */
namespace Rentadex.BelriTia.Revit
{
	public class ClassifiedAttributeDesc
	{
		private string name;
		private string attributeValue;
		private string units;
		private string group;
		private string origin;
		private bool locked;

		/// <summary>
		/// Apart from the given name, every text field starts as an empty string rather than null
		/// and Locked starts false, so callers can compare fields without null checks.
		/// </summary>
		public ClassifiedAttributeDesc(string _name)
		{
			name = _name;
			attributeValue = string.Empty;
			units = string.Empty;
			group = string.Empty;
			origin = string.Empty;
			locked = false;
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string Value
		{
			get { return attributeValue; }
			set { attributeValue = value; }
		}

		public string Units
		{
			get { return units; }
			set { units = value; }
		}

		public string Group
		{
			get { return group; }
			set { group = value; }
		}

		public string Origin
		{
			get { return origin; }
			set { origin = value; }
		}

		public bool Locked
		{
			get { return locked; }
			set { locked = value; }
		}
	}
}
