/*
 * Builds a Revit family document from a meta drawing file. It loads the source through the native
 * module and reads the template folder, the template name and the symbol from the source's
 * creation options. It then creates a family from that template and lets the native MetaReader
 * walk the source tree, with a DrawingContext as its data. The drawing runs inside one
 * transaction, and the family is saved over any existing file at the target path. MetaReader keeps
 * one native reader, built in its static constructor and used by every Execute.
 */
using System;
using Application = Autodesk.Revit.ApplicationServices.Application;
using BuiltInParameter = Autodesk.Revit.DB.BuiltInParameter;
using Document = Autodesk.Revit.DB.Document;
using ElementCategoryFilter = Autodesk.Revit.DB.ElementCategoryFilter;
using ElementId = Autodesk.Revit.DB.ElementId;
using LogicalOrFilter = Autodesk.Revit.DB.LogicalOrFilter;
using ParameterValueProvider = Autodesk.Revit.DB.ParameterValueProvider;
using FilterStringRule = Autodesk.Revit.DB.FilterStringRule;
using ImportPlacement = Autodesk.Revit.DB.ImportPlacement;
using Transaction = Autodesk.Revit.DB.Transaction;
using UIApplication = Autodesk.Revit.UI.UIApplication;
using View = Autodesk.Revit.DB.View;
using ImageType = Autodesk.Revit.DB.ImageType;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Factory that constructes drawing family documents.
    /// </summary>
    public class DrawingDocumentBuilder : DocumentBuilder
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="_application">Autodesk Revit Controlled Application context.</param>
        public DrawingDocumentBuilder( UIApplication _application ) : base ( _application )
        {

        }
        
        private string sourcePath = string.Empty;
        /// <summary>
        /// Holds the native source pointer only while Construct runs; Construct's finally resets it
        /// to zero.
        /// </summary>
        private System.IntPtr sourceDocument = System.IntPtr.Zero;
        private Document targetDocument;
        private View targetView;

        /// <summary>
        /// Gets or sets the path of the meta drawing (creation options TemplateFolder, Template, Symbol).
        /// </summary>
        public string SourcePath
        {
            get { return sourcePath; }
            set { sourcePath = value; }
        }

        /// <summary>
        /// Creates the family from the drawing's template, draws the source into it and saves it under the target path.
        /// </summary>
        public unsafe override Document Construct()
        {
            DrawingContext context = new DrawingContext();
            mDocumentC* source = Module1.LoadMetaDocument( sourcePath );
            sourceDocument = (System.IntPtr)source;
            try
            {
                context.TemplateFolder = ConfigurationUtils.GetStringCreationOption( source, "TemplateFolder", string.Empty );
                context.TargetTemplate = ConfigurationUtils.GetStringCreationOption( source, "Template", "Metric Detail Item.rft" );
                context.TargetSymbol = ConfigurationUtils.GetStringCreationOption( source, "Symbol", string.Empty );
                context.TargetFolder = targetFolder;
                // Without a target file name, the source's file name with an .rfa extension is
                // used; for example, Valve.meta gives Valve.rfa in the target folder.
                context.TargetFile = targetFile.Length > 0 ? targetFile : System.IO.Path.GetFileNameWithoutExtension( sourcePath ) + ".rfa";
                targetDocument = application.Application.NewFamilyDocument( context.TargetTemplatePath );
                targetView = targetDocument.ActiveView;
                context.SetTarget( targetDocument, targetView );
                Transaction transaction = TransactionUtils.CreateDefaultTransaction( "Drawing", targetDocument, new DrawingFailuresPreprocessor( context ) );
                // The transaction must be open before NewType and the drawing, because both change
                // the document.
                transaction.Start();
                // An empty Symbol option creates no family type.
                if ( context.TargetSymbol.Length > 0 )
                    targetDocument.FamilyManager.NewType( context.TargetSymbol );
                // Runs while the transaction is open; if it throws, Commit and SaveAs are skipped,
                // and the finally still releases the source.
                MetaReader.Execute( Module1.GetMetaRoot( source ), context );
                transaction.Commit();
                targetDocument.SaveAs( context.TargetFilePath, new Autodesk.Revit.DB.SaveAsOptions { OverwriteExistingFile = true } );
                return targetDocument;
            }
            finally
            {
                // Releases the native source on every path, including failures that happen before
                // the family exists.
                Module1.ReleaseMetaDocument( source );
                sourceDocument = System.IntPtr.Zero;
            }
        }
    }

    /// <summary>
    /// Static reader backed by a native implementation.
    /// </summary>
    public static unsafe class MetaReader
    {
        static MetaReader()
        {
            // Allocates 48 bytes of native memory for the reader, which InitMetaReader then
            // initialises in place.
            metaReaderC* memory = (metaReaderC*)Module1.@new(48ul);
            bool constructed = false;
            metaReaderC* instance;
            try
            {
                // A failed allocation leaves impl null instead of throwing.
                instance = ( memory != null ) ? Module1.InitMetaReader(memory) : null;
                constructed = true;
            }
            finally
            {
                // Frees the memory only when InitMetaReader threw; otherwise the initialised
                // reader is kept in impl.
                if (!constructed)
                    Module1.delete(memory, 48ul);
            }
            impl = instance;
        }

        private static metaReaderC* impl;

        /// <summary>
        /// The reader the engine hands over.
        /// </summary>
        public static metaReaderC* Reader
        {
            get { return impl; }
        }

        /// <summary>
        /// Runs the engine over a node, handing the context to the executors as their data.
        /// </summary>
        public static void Execute( metaTreePtrT* node, object context )
        {
            // The handle keeps the managed context reachable during the native call and turns it
            // into a pointer-sized value; it is freed right after the call, so executors must not
            // keep that pointer beyond ExecuteNode.
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc( context );
            try { Module1.ExecuteNode( impl, node, (void*)System.Runtime.InteropServices.GCHandle.ToIntPtr( handle ) ); }
            finally { handle.Free(); }
        }
    }
}
