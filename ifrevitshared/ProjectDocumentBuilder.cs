using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
    public class ProjectDocumentBuilder : StaticDocumentBuilder
    {
        protected string sourcePath = string.Empty;

        /// <summary>
        /// Zero means no source document has been opened.
        /// </summary>
        protected System.IntPtr sourceDocument = System.IntPtr.Zero;

        public ProjectDocumentBuilder(UIApplication _application) : base(_application)
        {
        }

        /// <summary>
        /// Gets or sets the path of the 3D meta document to place in the project.
        /// </summary>
        public string SourcePath
        {
            get { return sourcePath; }
            set { sourcePath = value; }
        }

        /// <summary>
        /// Builds the source as a family placed in the project (the active one, else a new one from the creation
        /// option ProjectTemplate); saves the project when TargetFile is set.
        /// </summary>
        public override unsafe Document Construct()
        {
            return BuildAndSave(sourcePath, ref sourceDocument);
        }

        protected override unsafe StaticDocumentContext CreateCreationContext(m3dDocumentC* pMetaDocument)
        {
            StaticDocumentContext context = NewContext(pMetaDocument);
            context.TargetFamily = Option(pMetaDocument, "Family", System.IO.Path.GetFileNameWithoutExtension(sourcePath));
            context.TargetSymbol = Option(pMetaDocument, "Symbol", string.Empty);
            return context;
        }

        protected override unsafe void CreateTargetDocument(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
        {
            string template = Option(pMetaDocument, "ProjectTemplate", string.Empty);
            if (application.ActiveUIDocument != null)
                context.TargetDocument = application.ActiveUIDocument.Document;
            else if (template.Length > 0)
                context.TargetDocument = application.Application.NewProjectDocument(FileSystemPath.Create(context.TemplateFolder).Append(template));
            else
                context.TargetDocument = application.Application.NewProjectDocument(UnitSystem.Metric);
        }

        protected override unsafe void ConfigureReferencePlanes(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
        {
            SetContentReferences(context);
        }

        protected override unsafe void ConfigureAttachmentPlane(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
        {
            SetAttachmentPlane(context);
        }

        /// <summary>
        /// The family's instance goes to the creation option Position in the project.
        /// </summary>
        protected override unsafe void CalculateContentPosition(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
        {
            context.ContentPosition = OptionPosition(pMetaDocument);
        }

        /// <summary>
        /// The parts become a family (saved in TargetFolder) placed in the project at the content position.
        /// </summary>
        protected override unsafe void CreateContents(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
        {
            BuildSubFamily(context, pMetaDocument, targetFolder, context.TargetFamily, context.ContentPosition);
        }

        protected override FamilyInstance CreateFamilyInstance(Document cadDocument, FamilySymbol memberSymbol, XYZ placementOffset, Transform memberPosition)
        {
            return PlaceFamilyInstance(cadDocument, memberSymbol, placementOffset, memberPosition);
        }
    }
}
