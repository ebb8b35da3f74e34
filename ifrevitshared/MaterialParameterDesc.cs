using System;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Maps a parameter name to its system name, setter and converter, all held as type names.
	/// </summary>
	public class MaterialParameterDesc
	{
		private string name;
		private string systemName;
		private string setter;
		private string converter;
		private string converterArg;

		public MaterialParameterDesc(string _name, string _systemName, string _setter)
		{
			name = _name;
			systemName = _systemName;
			setter = _setter;
			// By default the value passes through the identity converter with no argument.
			converter = "Rentadex.BelriTia.Revit.MaterialIdentityValueConverter";
			converterArg = string.Empty;
		}

		public string Name => name;

		public string SystemName => systemName;

		public string Setter => setter;

		public string Converter
		{
			get { return converter; }
			set { converter = value; }
		}

		public string ConverterArgument
		{
			get { return converterArg; }
			set { converterArg = value; }
		}

		/// <summary>
		/// Creates the setter named by Setter, given the system name.
		/// </summary>
		public MaterialValueSetter CreateSetter()
		{
			return (MaterialValueSetter)Activator.CreateInstance(Type.GetType(setter, true), systemName);
		}

		/// <summary>
		/// Creates the converter named by Converter, given the argument when there is one.
		/// </summary>
		public MaterialValueConverter CreateConverter()
		{
			object[] args = string.IsNullOrEmpty(converterArg) ? new object[0] : new object[] { converterArg };
			return (MaterialValueConverter)Activator.CreateInstance(Type.GetType(converter, true), args);
		}
	}
}
