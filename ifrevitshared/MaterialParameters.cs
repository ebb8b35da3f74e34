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
				parameters.Add(CreateParameter(key));
			}
		}

		/// <summary>
		/// Builds the descriptor of one catalog material attribute from the option section
		/// "MatClass.[key]": SystemName, Setter and, when given, Converter and ConverterArgument.
		/// </summary>
		public static MaterialParameterDesc CreateParameter(string key)
		{
			string section = "MatClass." + key;
			var parameterDesc = new MaterialParameterDesc(key, ConfigurationUtils.GetGlobalOption(section, "SystemName"), ConfigurationUtils.GetGlobalOption(section, "Setter"));
			parameterDesc.Converter = ConfigurationUtils.GetGlobalOption(section, "Converter") ?? parameterDesc.Converter;
			parameterDesc.ConverterArgument = ConfigurationUtils.GetGlobalOption(section, "ConverterArgument") ?? parameterDesc.ConverterArgument;
			return parameterDesc;
		}

		/// <summary>
		/// The catalog attribute names that have a parameter descriptor.
		/// </summary>
		public static IEnumerable<string> Names
		{
			get { foreach (var parameterDesc in parameters) yield return parameterDesc.Name; }
		}

		/// <summary>
		/// Writes each value of desc that has a descriptor, through its converter and setter, in
		/// its own transaction, so it must not be called while another transaction is open on the
		/// document. Values without a descriptor are skipped.
		/// </summary>
		public static void Apply(MaterialContext context, MaterialDesc desc)
		{
			var transaction = TransactionUtils.CreateDefaultTransaction("ApplyMaterialParameters", context.Document, TransactionUtils.CreateFailuresDefaultPreprocessor());
			try
			{
				transaction.Start();
				foreach (var value in desc.Parameters)
					foreach (var parameterDesc in parameters)
						if (parameterDesc.Name == value.Name)
							parameterDesc.CreateSetter().SetValue(context, parameterDesc.CreateConverter().Convert(context.Document, value.Value));
				transaction.Commit();
			}
			catch (System.Exception)
			{
				transaction.RollBack();
				throw;
			}
		}
	}
}
