using System;
using Document = Autodesk.Revit.DB.Document;
using UIApplication = Autodesk.Revit.UI.UIApplication;
using View = Autodesk.Revit.DB.View;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Factory that constructes family documents with embedded DWG content.
    /// </summary>
    public class EmbeddedDWGDocumentBuilder : DocumentBuilder
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="_application">Autodesk Revit UI Application context.</param>
        public EmbeddedDWGDocumentBuilder( UIApplication _application ) : base ( _application )
        {

        }

        private Document targetDocument;
        private View targetView;
        private string sourcePath;
        /// <summary>
        /// Handle to a native source document; IntPtr fields default to Zero until they are
        /// assigned.
        /// </summary>
        private System.IntPtr sourceDocument;
        private string sourceView;
        private string targetTemplate = string.Empty;

        /// <summary>
        /// Gets or sets the DWG file to embed.
        /// </summary>
        public string SourcePath
        {
            get { return sourcePath; }
            set { sourcePath = value; }
        }

        /// <summary>
        /// Gets or sets the name of the family view the DWG is imported into; a missing one takes the active view.
        /// </summary>
        public string SourceView
        {
            get { return sourceView; }
            set { sourceView = value; }
        }

        /// <summary>
        /// Gets or sets the path of the family template the drawing is created from.
        /// </summary>
        public string TargetTemplate
        {
            get { return targetTemplate; }
            set { targetTemplate = value; }
        }

        /// <summary>
        /// Creates the family from its template, imports the source as DWG into the source view and saves it under the target path.
        /// </summary>
        public override Document Construct()
        {
            DrawingContext context = new DrawingContext();
            context.TargetTemplate = targetTemplate;
            context.TargetFolder = targetFolder;
            context.TargetFile = targetFile.Length > 0 ? targetFile : System.IO.Path.GetFileNameWithoutExtension( sourcePath ) + ".rfa";
            targetDocument = application.Application.NewFamilyDocument( context.TargetTemplatePath );
            targetView = targetDocument.ActiveView;
            foreach ( Autodesk.Revit.DB.Element view in new Autodesk.Revit.DB.FilteredElementCollector( targetDocument ).OfClass( typeof( View ) ) )
                if ( view.Name == sourceView )
                    targetView = (View)view;
            context.SetTarget( targetDocument, targetView );
            Autodesk.Revit.DB.Transaction transaction = TransactionUtils.CreateDefaultTransaction( "EmbeddedDWG", targetDocument, new DrawingFailuresPreprocessor( context ) );
            transaction.Start();
            Autodesk.Revit.DB.ElementId id;
            if ( !targetDocument.Import( sourcePath, new Autodesk.Revit.DB.DWGImportOptions { Placement = Autodesk.Revit.DB.ImportPlacement.Origin }, targetView, out id ) )
            {
                transaction.RollBack();
                throw new System.IO.FileNotFoundException( "The DWG file could not be imported.", sourcePath );
            }
            transaction.Commit();
            targetDocument.SaveAs( context.TargetFilePath, new Autodesk.Revit.DB.SaveAsOptions { OverwriteExistingFile = true } );
            return targetDocument;
        }
    }
}
