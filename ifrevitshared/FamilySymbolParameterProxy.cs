/*
 * Exposes one parameter of a family symbol (a type loaded into a project) as an attribute. Its
 * name comes from the definition, its type code from the storage type and its class from the
 * read-only flag. Values are read and written through ProxyUtils. Each member hands ProxyUtils.Run
 * a call through Helper.Invoke, made by method name, plus a direct body. IsValid only checks that
 * a parameter was given.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	public class FamilySymbolParameterProxy : AttributeProxy
	{
        private Autodesk.Revit.DB.FamilySymbol familySymbol;
        private Autodesk.Revit.DB.Parameter parameter;

		public FamilySymbolParameterProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document, Autodesk.Revit.DB.FamilySymbol _familySymbol, Autodesk.Revit.DB.Parameter _parameter) : base(_scriptingRoot, _document)
		{
			familySymbol = _familySymbol;
			parameter = _parameter;
		}

		/// <summary>
		/// Marshals the bool as a single byte for native callers.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsValid()
		{
			return parameter != null;
		}

		public override string GetName()
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<string>(this, "GetName"), () => parameter.Definition.Name);
		}

		public override IList<AttributeProxy> GetAttributes()
		{
			return new List<AttributeProxy>();
		}

		public override int GetAttributeType()
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<int>(this, "GetAttributeType"), () => ProxyUtils.AttributeTypeOf(parameter.StorageType));
		}

		public override int GetAttributeClass()
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<int>(this, "GetAttributeClass"), () => ProxyUtils.AttributeClassOf(parameter.IsReadOnly));
		}

		public override object GetValue()
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<object>(this, "GetValue"), () => ProxyUtils.GetParameterValue(parameter));
		}

		/// <summary>
		/// Returns 0 when written, -1 on error (stored in Helper.Error).
		/// </summary>
		public override int SetValue(object value)
		{
			// Any failure yields -1.
			return ProxyUtils.Run(this, () => Helper.Invoke<int, object>(this, "SetValue", value), () => ProxyUtils.SetParameterValue(document, parameter, value), -1);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsReadOnly()
		{
			// When the flag can't be read, the parameter is reported as read-only.
			return ProxyUtils.Run(this, () => Helper.Invoke<bool>(this, "IsReadOnly"), () => parameter.IsReadOnly, true);
		}
	}
}
