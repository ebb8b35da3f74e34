using System;
using System.Globalization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Document builder driven by a 3D meta document through ordered abstract steps; 2D content and
	/// bounding box use are both on by default.
	/// </summary>
	public abstract class StaticDocumentBuilder : DocumentBuilder
	{
		private bool useContentIn2D;
		private bool useBoundingBoxIn2D;

		public bool UseContentIn2D
		{
			get { return useContentIn2D; }
			set { useContentIn2D = value; }
		}

		public bool UseBoundingBoxIn2D
		{
			get { return useBoundingBoxIn2D; }
			set { useBoundingBoxIn2D = value; }
		}

		protected abstract unsafe StaticDocumentContext CreateCreationContext(m3dDocumentC* pMetaDocument);

		protected abstract unsafe void CreateTargetDocument(StaticDocumentContext context, m3dDocumentC* pMetaDocument);

		protected abstract unsafe void ConfigureReferencePlanes(StaticDocumentContext context, m3dDocumentC* pMetaDocument);

		protected abstract unsafe void ConfigureAttachmentPlane(StaticDocumentContext context, m3dDocumentC* pMetaDocument);

		protected abstract unsafe void CalculateContentPosition(StaticDocumentContext context, m3dDocumentC* pMetaDocument);

		protected abstract unsafe void CreateContents(StaticDocumentContext context, m3dDocumentC* pMetaDocument);

		/// <summary>
		/// Places one member symbol at the given offset and transform in the CAD document.
		/// </summary>
		protected abstract FamilyInstance CreateFamilyInstance(Document cadDocument, FamilySymbol memberSymbol, XYZ placementOffset, Transform memberPosition);

		protected StaticDocumentBuilder(UIApplication _application)
			: base(_application)
		{
			useContentIn2D = true;
			useBoundingBoxIn2D = true;
		}

		/// <summary>
		/// Runs the steps in the order declared above over a meta document and returns their context.
		/// </summary>
		protected unsafe StaticDocumentContext BuildSteps(m3dDocumentC* pMetaDocument)
		{
			using (ProgressDisplayState progress = new ProgressDisplayState(ProgressManager.CreateProgressItem()))
			{
				progress.SetMessage(GetType().Name);
				progress.SetRange(0, 5);
				StaticDocumentContext context = CreateCreationContext(pMetaDocument);
				CreateTargetDocument(context, pMetaDocument);
				progress.SetPosition(1);
				ConfigureReferencePlanes(context, pMetaDocument);
				progress.SetPosition(2);
				ConfigureAttachmentPlane(context, pMetaDocument);
				progress.SetPosition(3);
				CalculateContentPosition(context, pMetaDocument);
				progress.SetPosition(4);
				CreateContents(context, pMetaDocument);
				progress.SetPosition(5);
				return context;
			}
		}

		/// <summary>
		/// A context from the creation options TemplateFolder, Template, SATFile and RollBackOnError and this
		/// builder's target; content shows in plan views only with UseContentIn2D.
		/// </summary>
		protected unsafe StaticDocumentContext NewContext(m3dDocumentC* pMetaDocument)
		{
			StaticDocumentContext context = new StaticDocumentContext();
			context.Builder = this;
			context.TemplateFolder = Option(pMetaDocument, "TemplateFolder", string.Empty);
			context.TargetTemplate = Option(pMetaDocument, "Template", "Metric Generic Model.rft");
			context.SATFilePath = Option(pMetaDocument, "SATFile", string.Empty);
			context.RollBackOnError = ConfigurationUtils.GetIntCreationOption(pMetaDocument, "RollBackOnError", 0) != 0;
			context.TargetFolder = targetFolder;
			context.TargetFile = targetFile;
			context.ContentVisibility.VisibleInTopBottom = useContentIn2D;
			return context;
		}

		protected static unsafe string Option(m3dDocumentC* pMetaDocument, string key, string defaultValue)
		{
			return ConfigurationUtils.GetStringCreationOption(pMetaDocument, key, defaultValue);
		}

		/// <summary>
		/// The creation option Position ("x,y,z,rx,ry,rz" in millimetres and degrees) as a transform.
		/// </summary>
		protected unsafe Transform OptionPosition(m3dDocumentC* pMetaDocument)
		{
			return Position(Array.ConvertAll(Option(pMetaDocument, "Position", "0,0,0,0,0,0").Split(','), s => double.Parse(s, CultureInfo.InvariantCulture)));
		}

		/// <summary>
		/// A node's position from its values x, y, z (millimetres) and rx, ry, rz (degrees).
		/// </summary>
		internal unsafe Transform NodePosition(metaReaderC* reader, metaTreePtrT* node)
		{
			double[] v = new double[6];
			string[] names = { "x", "y", "z", "rx", "ry", "rz" };
			for (int i = 0; i < 6; ++i)
			{
				v[i] = double.Parse(Module1.GetValue(reader, node, names[i]) ?? "0", CultureInfo.InvariantCulture);
			}
			return Position(v);
		}

		private Transform Position(double[] v)
		{
			XYZ translation = new XYZ(v[0], v[1], v[2]).Multiply(UnitUtils.ConvertToInternalUnits(1.0, UnitTypeId.Millimeters));
			Transform t = Transform.Identity;
			ComposeTransform(translation, new XYZ(v[3], v[4], v[5]).Multiply(Math.PI / 180.0), ref t);
			return t;
		}

		protected static Autodesk.Revit.Creation.ItemFactoryBase Factory(Document document)
		{
			return document.IsFamilyDocument ? (Autodesk.Revit.Creation.ItemFactoryBase)document.FamilyCreate : document.Create;
		}

		protected static Transaction StartTransaction(string name, Document document)
		{
			Transaction transaction = TransactionUtils.CreateDefaultTransaction(name, document, TransactionUtils.CreateFailuresDefaultPreprocessor());
			transaction.Start();
			return transaction;
		}

		/// <summary>
		/// Takes the target's planes through the origin normal to X, Y and Z as the content references, adding
		/// the missing ones.
		/// </summary>
		protected void SetContentReferences(StaticDocumentContext context)
		{
			Document document = context.TargetDocument;
			XYZ[] axes = { XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ };
			string[] names = { "Center (Left/Right)", "Center (Front/Back)", "Ref. Level" };
			ReferencePlane[] planes = new ReferencePlane[3];
			foreach (ReferencePlane plane in DocumentUtils.ListReferencePlanes(document))
			{
				for (int i = 0; i < 3; ++i)
				{
					if (planes[i] == null && Math.Abs(plane.GetPlane().Normal.DotProduct(axes[i])) > 0.99999999 && Math.Abs(plane.GetPlane().Origin.DotProduct(axes[i])) < 1.0E-08)
					{
						planes[i] = plane;
					}
				}
			}
			Transaction transaction = StartTransaction("ConfigureReferencePlanes", document);
			// A plane along the next axis with its cut vector along the one after is normal to the axis.
			for (int i = 0; i < 3; ++i)
			{
				if (planes[i] == null)
				{
					planes[i] = Factory(document).NewReferencePlane(XYZ.Zero, axes[(i + 1) % 3], axes[(i + 2) % 3], document.ActiveView);
					planes[i].Name = names[i];
				}
			}
			transaction.Commit();
			context.ContentXReference = new ReferencePlaneDesc(ReferenceDirection.XAxis, ReferenceOrientation.Aligned, planes[0].GetReference());
			context.ContentYReference = new ReferencePlaneDesc(ReferenceDirection.YAxis, ReferenceOrientation.Aligned, planes[1].GetReference());
			context.ContentZReference = new ReferencePlaneDesc(ReferenceDirection.ZAxis, ReferenceOrientation.Aligned, planes[2].GetReference());
		}

		/// <summary>
		/// The horizontal plane through the origin becomes the plane the content is attached to.
		/// </summary>
		protected void SetAttachmentPlane(StaticDocumentContext context)
		{
			ReferencePlane plane = FindReferencePlane(context.TargetDocument, XYZ.BasisZ);
			if (plane != null)
			{
				context.ContentAttachmentPlane = new ReferencePlaneDesc(ReferenceDirection.ZAxis, ReferenceOrientation.Aligned, plane.GetReference());
			}
		}

		/// <summary>
		/// Places a symbol at the offset within the member position, facing the position's X axis in plan.
		/// </summary>
		protected FamilyInstance PlaceFamilyInstance(Document cadDocument, FamilySymbol memberSymbol, XYZ placementOffset, Transform memberPosition)
		{
			Transaction transaction = StartTransaction("CreateFamilyInstance", cadDocument);
			try
			{
				if (!memberSymbol.IsActive)
				{
					memberSymbol.Activate();
				}
				XYZ direction = new XYZ(memberPosition.BasisX.X, memberPosition.BasisX.Y, 0.0);
				FamilyInstance instance = Factory(cadDocument).NewFamilyInstance(memberPosition.OfPoint(placementOffset), memberSymbol, direction.IsZeroLength() ? XYZ.BasisX : direction, null, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
				transaction.Commit();
				return instance;
			}
			catch (Exception)
			{
				transaction.RollBack();
				throw;
			}
		}

		/// <summary>
		/// Loads a family document into the host; returns its symbol of that name, else its first one.
		/// </summary>
		protected static FamilySymbol LoadSymbol(Document family, Document host, string symbolName)
		{
			Family loaded = family.LoadFamily(host, new FamilyLoadOptionsUpdateExisting());
			FamilySymbol symbol = null;
			foreach (ElementId id in loaded.GetFamilySymbolIds())
			{
				FamilySymbol candidate = (FamilySymbol)host.GetElement(id);
				if (symbol == null || candidate.Name == symbolName)
				{
					symbol = candidate;
				}
			}
			return symbol;
		}

		/// <summary>
		/// Builds the source as a sub-family of the context's target document, placed there at position; it
		/// becomes the context's content document.
		/// </summary>
		protected unsafe StaticSubFamilyDocumentBuilder BuildSubFamily(StaticDocumentContext context, m3dDocumentC* pMetaDocument, string folder, string family, Transform position)
		{
			StaticSubFamilyDocumentBuilder content = new StaticSubFamilyDocumentBuilder(application);
			content.SourceDocument = (IntPtr)pMetaDocument;
			content.TemplateFolder = context.TemplateFolder;
			content.TargetFolder = folder;
			content.TargetFamily = family;
			content.TargetSymbol = context.TargetSymbol;
			content.TargetPosition = position;
			content.HostDocument = context.TargetDocument;
			content.UseContentIn2D = UseContentIn2D;
			content.UseBoundingBoxIn2D = UseBoundingBoxIn2D;
			context.ContentDocument = content.Construct();
			context.CreatedFiles.Add(context.ContentDocument.PathName);
			return content;
		}

		/// <summary>
		/// Loads the meta document at path (held in source while the steps run), runs the steps, saves the
		/// target and returns it.
		/// </summary>
		protected unsafe Document BuildAndSave(string path, ref IntPtr source)
		{
			m3dDocumentC* document = (m3dDocumentC*)Module1.LoadMetaDocument(path);
			source = (IntPtr)document;
			try
			{
				StaticDocumentContext context = BuildSteps(document);
				SaveTarget(context);
				return context.TargetDocument;
			}
			finally
			{
				Module1.ReleaseMetaDocument((mDocumentC*)document);
				source = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Saves the target document under the context's target path (kept open) when a file name is given.
		/// </summary>
		protected static void SaveTarget(StaticDocumentContext context)
		{
			if (context.TargetFile.Length > 0)
			{
				context.TargetDocument.SaveAs(context.TargetFilePath, new SaveAsOptions { OverwriteExistingFile = true });
				context.CreatedFiles.Add(context.TargetFilePath);
			}
		}
	}
}
