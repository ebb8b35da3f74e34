using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Adds plain or hierarchical geometry creation; cross-links start off.
	/// </summary>
	public abstract class StaticFamilyDocumentBuilder : StaticDocumentBuilder
	{
		private bool buildCrossLinks;

		public bool BuildCrossLinks
		{
			get { return buildCrossLinks; }
			set { buildCrossLinks = value; }
		}

		protected abstract unsafe void CreateContentGeometryPlain(StaticDocumentContext context, m3dDocumentC* pMetaDocument);

		protected abstract unsafe void CreateContentGeometryHierarchical(StaticDocumentContext context, m3dDocumentC* pMetaDocument);

		public StaticFamilyDocumentBuilder(UIApplication _application)
			: base(_application)
		{
			buildCrossLinks = false;
		}

		/// <summary>
		/// Creates the family from the context's template; it holds its content itself until a step says otherwise.
		/// </summary>
		protected override unsafe void CreateTargetDocument(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
		{
			context.TargetDocument = application.Application.NewFamilyDocument(context.TargetTemplatePath);
			context.ContentDocument = context.TargetDocument;
		}

		protected override unsafe void ConfigureReferencePlanes(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
		{
			SetContentReferences(context);
		}

		protected override unsafe void ConfigureAttachmentPlane(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
		{
			SetAttachmentPlane(context);
		}

		protected override FamilyInstance CreateFamilyInstance(Document cadDocument, FamilySymbol memberSymbol, XYZ placementOffset, Transform memberPosition)
		{
			return PlaceFamilyInstance(cadDocument, memberSymbol, placementOffset, memberPosition);
		}

		/// <summary>
		/// Builds the document's parts right into the target family, then its bounding box in plan with UseBoundingBoxIn2D.
		/// </summary>
		protected unsafe void BuildContentPlain(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
		{
			context.ContentDocument = context.TargetDocument;
			MetaReader.Execute(Module1.GetMetaRoot((mDocumentC*)pMetaDocument), context);
			if (UseBoundingBoxIn2D)
			{
				CreateBoundingBox(context);
			}
		}

		/// <summary>
		/// Builds the document's parts as a content sub-family placed in the target at the content transform; with
		/// BuildCrossLinks the content instance's parameters are driven by target parameters of the same names.
		/// </summary>
		protected unsafe void BuildContentHierarchical(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
		{
			StaticSubFamilyDocumentBuilder content = BuildSubFamily(context, pMetaDocument, context.TargetFolder, context.TargetFamily + " Content", context.ContentTransform);
			if (!buildCrossLinks)
			{
				return;
			}
			Transaction transaction = StartTransaction("CrossLinks", context.TargetDocument);
			FamilyManager manager = context.TargetDocument.FamilyManager;
			foreach (Parameter parameter in content.Instance.Parameters.Cast<Parameter>().Where(p => !p.IsReadOnly && p.Definition is InternalDefinition && ((InternalDefinition)p.Definition).BuiltInParameter == BuiltInParameter.INVALID))
			{
				manager.AssociateElementParameterToFamilyParameter(parameter, manager.get_Parameter(parameter.Definition.Name) ?? manager.AddParameter(parameter.Definition.Name, parameter.Definition.GetGroupTypeId(), parameter.Definition.GetDataType(), true));
			}
			transaction.Commit();
		}

		/// <summary>
		/// A box around the content's solids, shown in plan views only, as the context's bounding box.
		/// </summary>
		protected void CreateBoundingBox(StaticDocumentContext context)
		{
			Document document = context.TargetDocument;
			BoundingBoxXYZ box = null;
			foreach (GenericForm form in new FilteredElementCollector(document).WhereElementIsNotElementType().OfType<GenericForm>().Where(f => f.IsSolid).ToList())
			{
				BoundingBoxXYZ b = form.get_BoundingBox(null);
				if (b == null)
				{
					continue;
				}
				if (box == null)
				{
					box = new BoundingBoxXYZ { Min = b.Min, Max = b.Max };
				}
				else
				{
					box.Min = new XYZ(Math.Min(box.Min.X, b.Min.X), Math.Min(box.Min.Y, b.Min.Y), Math.Min(box.Min.Z, b.Min.Z));
					box.Max = new XYZ(Math.Max(box.Max.X, b.Max.X), Math.Max(box.Max.Y, b.Max.Y), Math.Max(box.Max.Z, b.Max.Z));
				}
			}
			if (box == null)
			{
				return;
			}
			Transaction transaction = StartTransaction("BoundingBox", document);
			Extrusion extrusion = new CuboidBuilder(document) { Position = Transform.CreateTranslation(box.Min), Extents = box.Max - box.Min }.Construct();
			extrusion.SetVisibility(new Visibility { VisibleInFrontBack = false, VisibleInLeftRight = false }.Native());
			transaction.Commit();
			context.BoundingBox = extrusion;
		}
	}
}
