/*
 * Reads and writes the value of one family parameter for one family type in a family document.
 * Reads go through FamilyType, without changing anything. Writes go through FamilyManager, which
 * sets values only on the current type, so SetValue switches the current type inside the same
 * modification. FamilyTypeSubParameterProxy is an abstract base that holds only a FamilyParameter.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	public class FamilyTypeParameterProxy : AttributeProxy
	{
        private Autodesk.Revit.DB.FamilyType familyType;
        private Autodesk.Revit.DB.FamilyParameter familyParameter;

		public FamilyTypeParameterProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document, Autodesk.Revit.DB.FamilyType _familyType, Autodesk.Revit.DB.FamilyParameter _familyParameter) : base(_scriptingRoot, _document)
		{
            familyParameter = _familyParameter;
            familyType = _familyType;
		}

		public override bool IsValid()
		{
			return familyType != null && familyParameter != null;
		}

		public override string GetName()
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<string>(this, "GetName"), () => familyParameter.Definition.Name);
		}

		public override IList<AttributeProxy> GetAttributes()
		{
			return new List<AttributeProxy>();
		}

		public override int GetAttributeType()
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<int>(this, "GetAttributeType"), () => ProxyUtils.AttributeTypeOf(familyParameter.StorageType));
		}

		public override int GetAttributeClass()
		{
			// A value driven by a formula is classed as read-only, matching IsReadOnly and
			// SetValue.
			return ProxyUtils.Run(this, () => Helper.Invoke<int>(this, "GetAttributeClass"), () => ProxyUtils.AttributeClassOf(familyParameter.IsDeterminedByFormula));
		}

		/// <summary>
		/// The type's value as the parameter stores it (an element id as its text), null when unset.
		/// </summary>
		public override object GetValue()
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<object>(this, "GetValue"), () =>
			{
				// A type with no value for the parameter gives null, not a default.
				if (!familyType.HasValue(familyParameter)) return null;
				switch (familyParameter.StorageType)
				{
					case StorageType.Integer: return familyType.AsInteger(familyParameter);
					case StorageType.Double: return familyType.AsDouble(familyParameter);
					// An element id becomes its text; for example, id 42 gives "42".
					case StorageType.ElementId: return familyType.AsElementId(familyParameter).ToString();
					// Covers String and any other storage type.
					default: return familyType.AsString(familyParameter);
				}
			});
		}

		/// <summary>
		/// Makes the type current and writes the value; returns 0, or -1 on error (stored in Helper.Error).
		/// </summary>
		public override int SetValue(object value)
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<int, object>(this, "SetValue", value), () =>
			{
				// Formula-driven values are refused. The exception makes Run return -1 with the
				// error in Helper.Error.
				if (familyParameter.IsDeterminedByFormula) throw new Exception("Cannot change ReadOnly parameter");
				// The value is converted before the modification starts, so an unconvertible value
				// fails without touching the document.
				object v = ProxyUtils.ToStorage(familyParameter.StorageType, value);
				FamilyManager manager = document.FamilyManager;
				ProxyUtils.Modify(document, "SetValue", () =>
				{
					// The current type is switched first because FamilyManager.Set writes to the
					// current type. The switch persists after the write.
					manager.CurrentType = familyType;
					if (v is int) manager.Set(familyParameter, (int)v);
					else if (v is double) manager.Set(familyParameter, (double)v);
					else if (v is ElementId) manager.Set(familyParameter, (ElementId)v);
					else manager.Set(familyParameter, (string)v);
				});
				return 0;
			}, -1);
		}

		public override bool IsReadOnly()
		{
			// When the formula flag can't be read, the value is reported as read-only.
			return ProxyUtils.Run(this, () => Helper.Invoke<bool>(this, "IsReadOnly"), () => familyParameter.IsDeterminedByFormula, true);
		}
	}

	/// <summary>
	/// Abstract base that holds only the family parameter; subclasses supply all attribute
	/// behaviour.
	/// </summary>
	public abstract class FamilyTypeSubParameterProxy : AttributeProxy
	{
        protected Autodesk.Revit.DB.FamilyParameter familyParameter;

        public FamilyTypeSubParameterProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document, Autodesk.Revit.DB.FamilyParameter _familyParameter) : base(_scriptingRoot, _document)
		{
            familyParameter = _familyParameter;
        }
    }
}
