using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>Constructs drawing contexts to allocate family geometry for the various discipline.</summary>
    public class DrawingContext
    {
        /// <summary>Constructor.</summary>
        public DrawingContext()
        {
            templateFolder = string.Empty;
            targetTemplate = string.Empty;
            targetFolder   = string.Empty;
            targetFile     = string.Empty;
            targetSymbol   = string.Empty;
            targetDocument = null;
            targetView     = null;
            // The frame stack always holds at least the identity transform, so CurrentFrame works
            // before anything is pushed.
            frames         = new List<Transform>(); frames.Add( Transform.Identity );
            // The sketch plane stack starts empty, so DrawPlane throws ArgumentOutOfRangeException
            // until a plane has been added.
            drawPlanes     = new List<SketchPlane>();
            items          = new List<Element>();
            errors         = new List<String>();
        }

        /// <summary>Gets or sets the folder where templates are kept.</summary>
        public string TemplateFolder
        {
            get { return templateFolder; }
            set { templateFolder = value; }
        }

        /// <summary>Gets or sets the name of the template to create the new family from.</summary>
        public string TargetTemplate
        {
            get { return targetTemplate; }
            set { targetTemplate = value; }
        }

        /// <summary>Gets the absolute or relative path to the template file for the drawing.</summary>
        public string TargetTemplatePath
        {
            // Joins the template folder and the template name; with an empty folder the path is
            // just the name, which makes it relative.
            get { return FileSystemPath.Create( templateFolder ).Append( targetTemplate ); }
        }

        /// <summary>Gets or sets the folder to save the resulting family into.</summary>
        public string TargetFolder
        {
            get { return targetFolder; }
            set { targetFolder = value; }
        }

        /// <summary>Gets or sets the name of the drawing file to create.</summary>
        public string TargetFile
        {
            get { return targetFile; }
            set { targetFile = value; }
        }

        /// <summary>Gets the absolute or relative path to the drawing file for the drawing.</summary>
        public string TargetFilePath
        {
            get { return FileSystemPath.Create( targetFolder ).Append( targetFile ); }
        }

        /// <summary>Gets or sets the name of the default symbol to create and populate with geometry in the drawing.</summary>
        public string TargetSymbol
        {
            get { return targetSymbol; }
            set { targetSymbol = value; }
        }

        /// <summary>Gets the document the drawing is created within.</summary>
        public Document TargetDocument
        {
            get { return targetDocument; }
        }

        /// <summary>Gets the view the drawing is created within.</summary>
        public View TargetView
        {
            get { return targetView; }
        }

        /// <summary>Gets current coordinate system the drawing is performed in.</summary>
        public Transform CurrentFrame
        {
            // The last entry is the top of the stack, so it is the active coordinate frame.
            get { return frames[frames.Count-1]; }
        }

        /// <summary>Gets the sketch plane drawing is performed within.</summary>
        public SketchPlane DrawPlane
        {
            get { return drawPlanes[drawPlanes.Count-1]; }
        }

        /// <summary>Gets the array of items the drawing consists of.</summary>
        public IReadOnlyCollection<Element> Items 
        {
            // Returns a read-only view over the live list, so later additions show through it.
            get { return items.AsReadOnly(); }
        }

        /// <summary>Gets a set of errors occurred while building a drawing.</summary>
        public IReadOnlyCollection<String> Errors
        {
            get { return errors.AsReadOnly(); }
        }

        /// <summary>Sets the document and view the drawing is created within.</summary>
        public void SetTarget( Document document, View view )
        {
            targetDocument = document;
            targetView     = view;
        }

        /// <summary>Makes a frame the current coordinate system until it is popped.</summary>
        public void PushFrame( Transform frame ) { frames.Add( frame ); }

        public void PopFrame() { frames.RemoveAt( frames.Count-1 ); }

        /// <summary>Makes a sketch plane the draw plane until it is popped.</summary>
        public void PushDrawPlane( SketchPlane plane ) { drawPlanes.Add( plane ); }

        public void PopDrawPlane() { drawPlanes.RemoveAt( drawPlanes.Count-1 ); }

        /// <summary>Draws a curve given in the current frame onto the draw plane and adds it to the items.</summary>
        public Element Draw( Curve curve )
        {
            Element item = targetDocument.FamilyCreate.NewModelCurve( curve.CreateTransformed( CurrentFrame ), DrawPlane );
            items.Add( item );
            return item;
        }

        /// <summary>Records an error occurred while building the drawing.</summary>
        public void AddError( String error ) { errors.Add( error ); }

        private string templateFolder;
        private string targetTemplate;
        private string targetFolder;
        private string targetFile;
        private string targetSymbol;
        private Document targetDocument;
        private View targetView;
        private List<Transform> frames;
        private List<SketchPlane> drawPlanes;
        private List<Element> items;
        private List<String> errors;
    }
}
