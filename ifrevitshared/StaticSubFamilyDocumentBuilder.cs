using System;
using System.Windows.Forms;
using System.IO.Compression;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Builds a family document placed inside a host family. It starts with an identity transform,
	/// no source document, and empty target family and type names.
	/// </summary>
	public class StaticSubFamilyDocumentBuilder : StaticFamilyDocumentBuilder
    {
        private string templateFolder;
        private IntPtr sourceDocument = IntPtr.Zero;
        private string targetFamily = string.Empty;
        private string targetSymbol = string.Empty;
        private Transform targetPosition = Transform.Identity;
        /// <summary>
        /// Defaults to work-plane based placement until it is changed.
        /// </summary>
        private bool isWorkPlaneBased = true;

        public StaticSubFamilyDocumentBuilder(UIApplication _application) : base(_application)
        {

        }

        private Document hostDocument;
        private FamilyInstance instance;

        /// <summary>
        /// Gets or sets the folder of the templates; empty takes the creation option TemplateFolder.
        /// </summary>
        public string TemplateFolder
        {
            get { return templateFolder; }
            set { templateFolder = value; }
        }

        /// <summary>
        /// Gets or sets the loaded 3D meta document (an m3dDocumentC*) whose parts make the sub-family; its owner releases it.
        /// </summary>
        public IntPtr SourceDocument
        {
            get { return sourceDocument; }
            set { sourceDocument = value; }
        }

        /// <summary>
        /// Gets or sets the family name; it names the target file unless TargetFile is set.
        /// </summary>
        public string TargetFamily
        {
            get { return targetFamily; }
            set { targetFamily = value; }
        }

        public string TargetSymbol
        {
            get { return targetSymbol; }
            set { targetSymbol = value; }
        }

        /// <summary>
        /// Gets or sets where the sub-family's instance is placed in its host.
        /// </summary>
        public Transform TargetPosition
        {
            get { return targetPosition; }
            set { targetPosition = value; }
        }

        public bool IsWorkPlaneBased
        {
            get { return isWorkPlaneBased; }
            set { isWorkPlaneBased = value; }
        }

        /// <summary>
        /// Gets or sets the document the sub-family is loaded into and placed in; null places it nowhere.
        /// </summary>
        public Document HostDocument
        {
            get { return hostDocument; }
            set { hostDocument = value; }
        }

        /// <summary>
        /// Gets the sub-family's instance in the host after Construct.
        /// </summary>
        public FamilyInstance Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Builds the sub-family, saves it, loads it into the host and places it there at the target position.
        /// </summary>
        public override unsafe Document Construct()
        {
            StaticDocumentContext context;
            // A sub-family is built inside its host's build: no progress display of its own.
            using (new ProgressBatchState(true))
            {
                context = BuildSteps((m3dDocumentC*)sourceDocument);
            }
            SaveTarget(context);
            if (hostDocument != null)
            {
                instance = CreateFamilyInstance(hostDocument, LoadSymbol(context.TargetDocument, hostDocument, targetSymbol), XYZ.Zero, context.ContentPosition);
            }
            return context.TargetDocument;
        }

        protected override unsafe void CreateContentGeometryPlain(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
        {
            BuildContentPlain(context, pMetaDocument);
        }

        protected override unsafe void CreateContentGeometryHierarchical(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
        {
            BuildContentHierarchical(context, pMetaDocument);
        }

        protected override unsafe StaticDocumentContext CreateCreationContext(m3dDocumentC* pMetaDocument)
        {
            StaticDocumentContext context = NewContext(pMetaDocument);
            if (!string.IsNullOrEmpty(templateFolder))
            {
                context.TemplateFolder = templateFolder;
            }
            context.TargetFamily = targetFamily;
            context.TargetSymbol = targetSymbol;
            if (context.TargetFile.Length == 0)
            {
                context.TargetFile = targetFamily + ".rfa";
            }
            return context;
        }

        protected override unsafe void CreateTargetDocument(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
        {
            base.CreateTargetDocument(context, pMetaDocument);
            Transaction transaction = StartTransaction("WorkPlaneBased", context.TargetDocument);
            context.TargetDocument.OwnerFamily.get_Parameter(BuiltInParameter.FAMILY_WORK_PLANE_BASED)?.Set(isWorkPlaneBased ? 1 : 0);
            transaction.Commit();
        }

        /// <summary>
        /// The content stays at the sub-family's origin; the family's instance goes to the target position.
        /// </summary>
        protected override unsafe void CalculateContentPosition(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
        {
            context.ContentPosition = targetPosition;
            context.MemberTransform = context.ContentTransform;
        }

        protected override unsafe void CreateContents(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
        {
            if (targetSymbol.Length > 0)
            {
                Transaction transaction = StartTransaction("CreateSymbol", context.TargetDocument);
                context.TargetDocument.FamilyManager.NewType(targetSymbol);
                transaction.Commit();
            }
            CreateContentGeometryPlain(context, pMetaDocument);
        }
    }
}
