/*
 * Presents a Revit family as a model definition with types as its representations. The abstract
 * base supplies four attributes (category, part type and the base and top level offsets), the
 * name, the owning document, and lookups of representations by name, which rely on the subclass's
 * GetRepresentations. EmbeddedFamilyProxy covers a family loaded into another document. Its
 * representations are the family's symbols, its default is the first of them, and attributes can't
 * be added to it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	public abstract class FamilyProxy : ModelDefinitionProxy
	{
        protected Autodesk.Revit.DB.Family family;

        public FamilyProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document, Autodesk.Revit.DB.Family _family) : base(_scriptingRoot, _document)
		{
			family = _family;
		}

        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool IsEmbedded();

		public Autodesk.Revit.DB.Family RevitFamily
		{
			get
			{
				return family;
			}
		}
		public override IList<AttributeProxy> GetAttributes()
		{
			IList<AttributeProxy> result;
			try
			{
				// Works like ProxyUtils.Run written out. The call is marshalled through
				// Helper.Invoke when InvokeRequired, and otherwise the list is built directly.
				if (Helper.InvokeRequired)
				{
					result = Helper.Invoke<IList<AttributeProxy>>(this, "GetAttributes");
				}
				else
				{
					IList<AttributeProxy> list = new List<AttributeProxy>();
					list.Add(new FamilyCategoryParameterProxy(scriptingRoot, document, family));
					list.Add(new FamilyPartTypeParameterProxy(scriptingRoot, document, family));
					// get_Parameter may give null for either offset; the proxy is still added and
					// then reports itself invalid.
					list.Add(new FamilyParameterProxy(scriptingRoot, document, family, family.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM)));
					list.Add(new FamilyParameterProxy(scriptingRoot, document, family, family.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM)));
					result = list;
				}
			}
			catch (Exception e)
			{
				// On the marshalling side the exception is rethrown; on the direct side it is
				// stored in Helper.Error and null is returned.
				if (Helper.InvokeRequired)
				{
					throw e;
				}
				Helper.Error = e;
				result = null;
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsValid()
		{
			// IsValidObject turns false once the family element is deleted or its document is
			// closed.
			return family != null && family.IsValidObject;
		}

		public override string GetName()
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<string>(this, "GetName"), () => family.Name);
		}

		public override DocumentProxy GetDocument()
		{
			return new RevitDocumentProxy(scriptingRoot, document);
		}

		public override string GetDefaultRepresentationName()
		{
			ModelRepresentationProxy representation = GetDefaultRepresentation();
			// A family without a default representation gives a null name.
			return representation == null ? null : representation.GetName();
		}

		public override ModelRepresentationProxy GetRepresentationByName(string name)
		{
			// Builds every representation to find the first one whose name matches exactly; no
			// match gives null.
			foreach (ModelRepresentationProxy representation in GetRepresentations())
			{
				if (representation.GetName() == name) return representation;
			}
			return null;
		}
	}

	public class EmbeddedFamilyProxy : FamilyProxy
	{
		public EmbeddedFamilyProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document, Autodesk.Revit.DB.Family _family) : base(_scriptingRoot, _document, _family)
		{

		}

		[return: MarshalAs(UnmanagedType.U1)]
		public  override bool IsEmbedded()
        {
            return true;
		}

		/// <summary>
		/// A loaded family is changed in its own document, so this always fails (null, Helper.Error set).
		/// </summary>
		public override AttributeProxy AddAttribute(string name, int attributeClass, int attributeType, object value, IDictionary<string, object> subKeyVals)
		{
			// The type argument is explicit because the body only throws, so it can't be inferred.
			// The thrown error becomes the failure result.
			return ProxyUtils.Run<AttributeProxy>(this, () => Helper.Invoke<AttributeProxy, string, int, int, object, IDictionary<string, object>>(this, "AddAttribute", name, attributeClass, attributeType, value, subKeyVals), () =>
			{
				throw new InvalidOperationException("Attributes can only be added to a family in its own document");
			});
		}

		/// <summary>
		/// The family's first type.
		/// </summary>
		public override ModelRepresentationProxy GetDefaultRepresentation()
		{
			// A family with no types gives null.
			foreach (ModelRepresentationProxy representation in GetRepresentations())
			{
				return representation;
			}
			return null;
		}

		public override IEnumerable<ModelRepresentationProxy> GetRepresentations()
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<IEnumerable<ModelRepresentationProxy>>(this, "GetRepresentations"), () =>
			{
				List<ModelRepresentationProxy> list = new List<ModelRepresentationProxy>();
				foreach (ElementId id in family.GetFamilySymbolIds())
				{
					// Every id from GetFamilySymbolIds is cast to FamilySymbol.
					list.Add(new FamilySymbolProxy(scriptingRoot, document, (FamilySymbol)document.GetElement(id)));
				}
				return list;
			});
		}
	}
	
}
