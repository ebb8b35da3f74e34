using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// A family type shown as a representation of its family.
	/// </summary>
	public class FamilyTypeProxy : ModelRepresentationProxy
	{
        private Autodesk.Revit.DB.FamilyType familyType;

        public FamilyTypeProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document, Autodesk.Revit.DB.FamilyType _familyType) : base(_scriptingRoot, _document)
		{
			familyType = _familyType;
		}

		public Autodesk.Revit.DB.FamilyType RevitFamilyType
		{
			get
			{
				return familyType;
			}
		}

		public override bool IsValid()
		{
			return familyType != null && document.IsFamilyDocument;
		}

		public override string GetName()
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<string>(this, "GetName"), () => familyType.Name);
		}

		/// <summary>
		/// The family parameters' values for this type, then its bounding box.
		/// </summary>
		public override IEnumerable<AttributeProxy> GetAttributes()
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<IEnumerable<AttributeProxy>>(this, "GetAttributes"), () =>
			{
				List<AttributeProxy> list = new List<AttributeProxy>();
				foreach (FamilyParameter parameter in document.FamilyManager.Parameters)
				{
					list.Add(new FamilyTypeParameterProxy(scriptingRoot, document, familyType, parameter));
				}
				foreach (string name in BoundingBoxParameterProxy.Names)
				{
					list.Add(new FamilyTypeBoundingBoxParameterProxy(scriptingRoot, document, familyType, name));
				}
				return list;
			});
		}

		public override ModelDefinitionProxy GetOwner()
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<ModelDefinitionProxy>(this, "GetOwner"), () => new OwnerFamilyProxy(scriptingRoot, document, document.OwnerFamily));
		}

		/// <summary>
		/// 1: a type in the family editor (a type loaded into a project is 2).
		/// </summary>
		public override int GetRepresentationType()
		{
			return 1;
		}

		public override string GetFamilyTableMemberName()
		{
			return GetName();
		}

		public override FamilyInstanceProxy GetFeatureByName(string name)
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<FamilyInstanceProxy, string>(this, "GetFeatureByName", name), () => ProxyUtils.FindInstance(GetFeatures(), name));
		}

		/// <summary>
		/// The family instances nested in the family document.
		/// </summary>
		public override IEnumerable<FamilyInstanceProxy> GetFeatures()
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<IEnumerable<FamilyInstanceProxy>>(this, "GetFeatures"), () =>
			{
				List<FamilyInstanceProxy> list = new List<FamilyInstanceProxy>();
				foreach (Element element in new FilteredElementCollector(document).OfClass(typeof(FamilyInstance)))
				{
					list.Add(new FamilyInstanceProxy(scriptingRoot, document, (FamilyInstance)element));
				}
				return list;
			});
		}

		/// <summary>
		/// A type is placed in projects, not in its own family document, so it has no components here.
		/// </summary>
		public override IEnumerable<FamilyInstanceProxy> GetComponents()
		{
			return new List<FamilyInstanceProxy>();
		}

		public override bool CanExportToFormat(string format)
		{
			return FileExportUtils.Supports(format);
		}

		/// <summary>
		/// Makes this type current and exports the family document; returns 0, or -1 on error.
		/// </summary>
		public override int ExportToFile(string fileName, string format, Dictionary<string, string> @params)
		{
			return ProxyUtils.Run(this, () => Helper.Invoke<int, string, string, Dictionary<string, string>>(this, "ExportToFile", fileName, format, @params), () =>
			{
				ProxyUtils.Modify(document, "SetCurrentType", () => document.FamilyManager.CurrentType = familyType);
				FileExportUtils.Export(document, fileName, format, @params);
				return 0;
			}, -1);
		}
    }
}
