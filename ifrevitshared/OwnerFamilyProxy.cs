/*
 * The family being edited in its own family document. Its types come from the document's
 * FamilyManager, and its default representation is the current type. AddAttribute creates a new
 * family type parameter and writes the initial value through a FamilyTypeParameterProxy, removing
 * the parameter again if that write fails. Each member hands ProxyUtils.Run a call through
 * Helper.Invoke, made by method name, plus a direct body.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	public class OwnerFamilyProxy : FamilyProxy
    {
        public OwnerFamilyProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document, Autodesk.Revit.DB.Family _family) : base(_scriptingRoot, _document, _family)
		{
		}

		public override bool IsEmbedded()
		{
			return false;
		}

		/// <summary>
		/// Adds a type parameter of the attribute type's storage and, given a value, sets it for the
		/// current type; subKeyVals is not used.
		/// </summary>
		public override AttributeProxy AddAttribute(string name, int attributeClass, int attributeType, object value, IDictionary<string, object> subKeyVals)
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<AttributeProxy, string, int, int, object, IDictionary<string, object>>(this, "AddAttribute", name, attributeClass, attributeType, value, subKeyVals), () =>
			{
				StorageType storageType = ProxyUtils.StorageTypeOf(attributeType);
				// String maps to a text spec, Integer to an integer spec and Double to a plain
				// number. Any other storage type has no spec, and the exception below rejects it
				// before the document is changed.
				ForgeTypeId spec = storageType == StorageType.String ? SpecTypeId.String.Text : storageType == StorageType.Integer ? SpecTypeId.Int.Integer : storageType == StorageType.Double ? SpecTypeId.Number : null;
				if (spec == null) throw new ArgumentException("Cannot add an attribute of type " + attributeType);
				FamilyManager manager = document.FamilyManager;
				FamilyParameter parameter = null;
				// Adds a type parameter (not an instance parameter) in the PG_DATA group; it is
				// assigned inside the lambda so it can be used afterwards.
				ProxyUtils.Modify(document, "AddAttribute", () => parameter = manager.AddParameter(name, BuiltInParameterGroup.PG_DATA, spec, false));
				AttributeProxy attribute = new FamilyTypeParameterProxy(scriptingRoot, document, manager.CurrentType, parameter);
				// A value is written only when one is given and a current type exists; otherwise
				// the new parameter is left without a value.
				if (value != null && manager.CurrentType != null && attribute.SetValue(value) != 0)
				{
					// A failed write returns -1 with its error in Helper.Error. The new parameter
					// is removed so no half-made attribute remains, and then that error is thrown.
					ProxyUtils.Modify(document, "AddAttribute", () => manager.RemoveParameter(parameter));
					throw Helper.Error;
				}
				return attribute;
			});
		}

		/// <summary>
		/// The document's current type.
		/// </summary>
		public override ModelRepresentationProxy GetDefaultRepresentation()
		{
			// A family with no current type gives null.
			return ProxyUtils.Run(this, () => Helper.Invoke<ModelRepresentationProxy>(this, "GetDefaultRepresentation"), () => document.FamilyManager.CurrentType == null ? null : new FamilyTypeProxy(scriptingRoot, document, document.FamilyManager.CurrentType));
		}

		public override IEnumerable<ModelRepresentationProxy> GetRepresentations()
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<IEnumerable<ModelRepresentationProxy>>(this, "GetRepresentations"), () =>
			{
				List<ModelRepresentationProxy> list = new List<ModelRepresentationProxy>();
				foreach (FamilyType familyType in document.FamilyManager.Types)
				{
					list.Add(new FamilyTypeProxy(scriptingRoot, document, familyType));
				}
				return list;
			});
		}
	}
}
