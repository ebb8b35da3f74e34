namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Writes one text value into a material context.
	/// </summary>
	public abstract class MaterialValueSetter
	{
		public abstract void SetValue(MaterialContext context, string value);

		/// <summary>
		/// Sets the element's parameter, named by a BuiltInParameter member or by its name, from
		/// text: numbers are read invariantly (doubles in internal units), other storage goes
		/// through SetValueString.
		/// </summary>
		protected static void SetParameter(Autodesk.Revit.DB.Element element, string name, string value)
		{
			Autodesk.Revit.DB.BuiltInParameter builtIn;
			Autodesk.Revit.DB.Parameter parameter = System.Enum.TryParse(name, out builtIn) ? element.get_Parameter(builtIn) : element.LookupParameter(name);
			if (parameter == null) throw new System.ArgumentException(string.Format("Parameter {0} not found on {1}", name, element.Name));
			switch (parameter.StorageType)
			{
				case Autodesk.Revit.DB.StorageType.Double: parameter.Set(double.Parse(value, System.Globalization.CultureInfo.InvariantCulture)); break;
				case Autodesk.Revit.DB.StorageType.Integer: parameter.Set(int.Parse(value, System.Globalization.CultureInfo.InvariantCulture)); break;
				case Autodesk.Revit.DB.StorageType.String: parameter.Set(value); break;
				default: parameter.SetValueString(value); break;
			}
		}
	}
}
