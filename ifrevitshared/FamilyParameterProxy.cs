/*
 * Attributes of a family element. FamilyParameterProxy wraps one Parameter of the family, and its
 * members go through ProxyUtils.Run. FamilyCategoryParameterProxy and FamilyPartTypeParameterProxy
 * have the fixed names "Category" and "PartType". Their values are text computed directly from the
 * family without Run, they share the same constant type and class codes, and their SetValue throws
 * instead of returning an error code.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	public class FamilyParameterProxy : AttributeProxy
	{
        protected Autodesk.Revit.DB.Family family;
        /// <summary>
        /// May be null: FamilyProxy passes the result of get_Parameter, and IsValid then reports
        /// false.
        /// </summary>
        protected Autodesk.Revit.DB.Parameter parameter;

		public FamilyParameterProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document, Autodesk.Revit.DB.Family _family, Autodesk.Revit.DB.Parameter _parameter) : base(_scriptingRoot, _document)
		{
			family = _family;
			parameter = _parameter;
		}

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

	public class FamilyCategoryParameterProxy : AttributeProxy
	{
        protected Autodesk.Revit.DB.Family family;

		public FamilyCategoryParameterProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document, Autodesk.Revit.DB.Family _family) : base(_scriptingRoot, _document)
		{
            family = _family;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsValid()
		{
            // Always reported valid, because no parameter lookup is involved.
            return true;
		}

		public override string GetName()
		{
			return "Category";
		}

		public override IList<AttributeProxy> GetAttributes()
		{
			return new List<AttributeProxy>();
		}

		public override int GetAttributeType()
		{
            // Category and PartType share these fixed type and class codes.
            return 5;
		}

		public override int GetAttributeClass()
		{
			return 33;
		}

		public override object GetValue()
		{
            // A family without a category has an empty category name.
            return family.FamilyCategory != null ? family.FamilyCategory.Name : string.Empty;
        }

		public override int SetValue(object value)
        {
            // Throws instead of returning -1, unlike FamilyParameterProxy.SetValue.
            throw new Exception("Cannot change ReadOnly parameter");
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsReadOnly()
		{
            return true;
		}
	}

	public class FamilyPartTypeParameterProxy : AttributeProxy
	{
        protected Autodesk.Revit.DB.Family family;

		public FamilyPartTypeParameterProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document, Autodesk.Revit.DB.Family _family) : base(_scriptingRoot, _document)
		{
            family = _family;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsValid()
		{
            return true;
		}

		public override string GetName()
		{
			return "PartType";
		}

		public override IList<AttributeProxy> GetAttributes()
		{
			return new List<AttributeProxy>();
		}

		public override int GetAttributeType()
		{
            return 5;
		}

		public override int GetAttributeClass()
		{
			return 33;
		}

		public override object GetValue()
		{
            try
            {
                // The stored integer is cast to the PartType enum and printed by name; an integer
                // with no enum member prints as its number. If the family lacks the parameter,
                // get_Parameter gives null, and the resulting exception is caught below.
                int partType = family.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE).AsInteger();
                return ((PartType)partType).ToString();
            }
            catch (Exception)
            {
                // Any failure to read the part type is reported as "Undefined" instead of an
                // error.
                return "Undefined";
            }

        }

		public override int SetValue(object value)
        {
            throw new Exception("Cannot change ReadOnly parameter");
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsReadOnly()
		{
            return true;
		}
	}
}
