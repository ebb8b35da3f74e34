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
        /// IntPtr.Zero marks that no native source document has been opened yet.
        /// </summary>
        private System.IntPtr sourceDocument = System.IntPtr.Zero;
        private Document targetDocument;
        private View targetView;
    }

    /// <summary>
    /// Static reader backed by a native implementation.
    /// </summary>
    public static unsafe class MetaReader
    {
        static MetaReader()
        {
            // Allocates 48 bytes of native memory and then constructs the reader in place. The
            // same size must be passed to delete if construction fails.
            metaReaderC* memory = (metaReaderC*)Module1.@new(48ul);
            bool constructed = false;
            metaReaderC* instance;
            try
            {
                // If the allocation returned null, impl stays null instead of constructing over a
                // null pointer.
                instance = ( memory != null ) ? Module1.tin(memory) : null;
                constructed = true;
            }
            finally
            {
                // The native memory is freed only when the constructor call threw, so a
                // successfully built instance is never freed here.
                if (!constructed)
                    Module1.delete(memory, 48ul);
            }
            impl = instance;
        }

        private static metaReaderC* impl;
    }
}
