/*
 * Holds the shared state for building a family document and the small value types used along the
 * way. A builder subclass fills a single-variant family. StaticDocumentContext carries the
 * template, target and content paths, the open target and content documents, reference planes,
 * transforms, and the parts made from bodies and imported elements. The part operations follow a
 * fixed order: NewPart makes a part current, and after that bodies, elements, errors, merging and
 * the material all apply to that part. Visibility turns six level-of-detail and view-direction
 * flags into either a Revit FamilyElementVisibility or an integer bit mask. Descriptor classes
 * hold per-instance detail-level flags and content family data.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The values are numbered so that 3 equals 1 and 2 combined bitwise: RD_BOTH is what the two
/// single directions give when ORed together.
/// </summary>
public enum ReferenceDirection : int
{
    RD_NONE   = 0,
    RD_AXIAL  = 1,
    RD_LATERL = 2,
    RD_BOTH   = 3
};

/// <summary>
/// Uses the same layout as ReferenceDirection: 0 for none, 1 and 2 for the single orientations, and
/// 3 for their bitwise combination.
/// </summary>
public enum ReferenceOrientation : int
{
    RO_NONE      = 0,
    RO_HORIZONTL = 1,
    RO_VERTICLE  = 2,
    RO_BOTH      = 3
};

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Builds a family that holds one variant, reusing the base builder's steps and only choosing
    /// which geometry path runs.
    /// </summary>
    public class SingleVariantFamilyDocumentBuilder : StaticRootFamilyDocumentBuilder
    {
        public SingleVariantFamilyDocumentBuilder(Autodesk.Revit.UI.UIApplication _application)
            : base(_application)
        {
        }

        /// <summary>
        /// The variant's type, its geometry (plain, or as a content sub-family with the creation option
        /// Hierarchical=1) and its connectors.
        /// </summary>
        protected override unsafe void CreateContents(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
        {
            // The type named by the context's TargetSymbol is created before any geometry or
            // connectors are added.
            CreateSymbol(context, context.TargetSymbol);
            // Any nonzero value of the Hierarchical creation option picks the content sub-family
            // path, and zero picks the plain geometry path.
            if (ConfigurationUtils.GetIntCreationOption(pMetaDocument, "Hierarchical", 0) != 0)
                CreateContentGeometryHierarchical(context, pMetaDocument);
            else
                CreateContentGeometryPlain(context, pMetaDocument);
            // Connectors come last, after whichever geometry path ran, and are added to the family
            // named by the context's TargetFamily.
            CreateConnectors(context, pMetaDocument, context.TargetFamily);
        }
    }

    /// <summary>
    /// Holds per-instance level-of-detail flags. A new descriptor is shown at coarse, medium and
    /// fine until a flag is cleared, and Instance stays null until it is assigned.
    /// </summary>
    public class LODInstanceDesc
    {
        public FamilyInstance Instance;
        public bool Coarse;
        public bool Medium;
        public bool Fine;

        public LODInstanceDesc()
        {
            Coarse = true;
            Medium = true;
            Fine = true;
        }
    }

    /// <summary>
    /// The strings start empty rather than null and Instances starts as an empty list, so callers
    /// can compare and append without null checks. FamilyType stays null until it is assigned.
    /// </summary>
    public class ContentDesc
    {
        public string ControlParameterName;
        public string FamilyName;
        public string TypeName;
        public FamilyType FamilyType;
        public List<LODInstanceDesc> Instances;

        public ContentDesc()
        {
            ControlParameterName = string.Empty;
            FamilyName = string.Empty;
            TypeName = string.Empty;
            FamilyType = null;
            Instances = new List<LODInstanceDesc>();
        }
    }

    /// <summary>
    /// Six visibility flags, all true on construction, that can be turned into Revit's native
    /// visibility object or into a compact integer.
    /// </summary>
    public class Visibility
    {
        private bool FVisibleInFine;
        private bool FVisibleInMedium;
        private bool FVisibleInCoarse;
        private bool FVisibleInTopBottom;
        private bool FVisibleInFrontBack;
        private bool FVisibleInLeftRight;

        public Visibility()
        {
            FVisibleInFine = true;
            FVisibleInMedium = true;
            FVisibleInCoarse = true;
            FVisibleInTopBottom = true;
            FVisibleInFrontBack = true;
            FVisibleInLeftRight = true;
        }

        public bool VisibleInFine
        {
            get { return FVisibleInFine; }
            set { FVisibleInFine = value; }
        }

        public bool VisibleInMedium
        {
            get { return FVisibleInMedium; }
            set { FVisibleInMedium = value; }
        }

        public bool VisibleInCoarse
        {
            get { return FVisibleInCoarse; }
            set { FVisibleInCoarse = value; }
        }

        public bool VisibleInTopBottom
        {
            get { return FVisibleInTopBottom; }
            set { FVisibleInTopBottom = value; }
        }

        public bool VisibleInFrontBack
        {
            get { return FVisibleInFrontBack; }
            set { FVisibleInFrontBack = value; }
        }

        public bool VisibleInLeftRight
        {
            get { return FVisibleInLeftRight; }
            set { FVisibleInLeftRight = value; }
        }

        /// <summary>
        /// Builds a model-type visibility from the six flags. Plan and RCP cut is always set to
        /// shown, because none of the flags controls it.
        /// </summary>
        public FamilyElementVisibility Native()
        {
            FamilyElementVisibility _native = new FamilyElementVisibility(FamilyElementVisibilityType.Model);
            _native.IsShownInFine = FVisibleInFine;
            _native.IsShownInMedium = FVisibleInMedium;
            _native.IsShownInCoarse = FVisibleInCoarse;
            _native.IsShownInTopBottom = FVisibleInTopBottom;
            _native.IsShownInFrontBack = FVisibleInFrontBack;
            _native.IsShownInLeftRight = FVisibleInLeftRight;
            _native.IsShownInPlanRCPCut = true;
            return _native;
        }

        /// <summary>
        /// Starts from 16 set bits and clears one bit per hidden flag: fine clears bit 15, medium
        /// bit 14, coarse bit 13, top/bottom bit 2, front/back bit 3 and left/right bit 4. Example:
        /// with fine and left/right hidden, 0x7fff &amp; 0xffef = 0x7fef; with everything shown the
        /// result is 0xffff. Bits 16 and above are never set, so the result is never negative.
        /// </summary>
        public int Mask()
        {
            int visibility = (!FVisibleInFine) ? 0x7fff : 0xffff;

            if (!FVisibleInMedium)
                visibility &= 0xbfff;

            if (!FVisibleInCoarse)
                visibility &= 0xdfff;

            if (!FVisibleInTopBottom)
                visibility &= 0xfffb;

            if (!FVisibleInFrontBack)
                visibility &= 0xfff7;

            if (!FVisibleInLeftRight)
                visibility &= 0xffef;

            return visibility;
        }
    }

    /// <summary>
    /// Mutable state for one document build: paths, open documents, reference planes, transforms,
    /// the list of parts and the part being created. No member checks its arguments, and the part
    /// methods depend on NewPart having run first.
    /// </summary>
    public class StaticDocumentContext
    {
        private string FTemplateFolder;
        private string FSATFilePath;
        private string FTargetTemplate;
        private string FTargetFolder;
        private string FTargetFile;
        private string FTargetFamily;
        private string FTargetSymbol;

        private Document FTargetDocument;
        private string FContentTemplate;
        private string FContentFolder;
        private string FContentFile;
        private string FContentSymbol;

        private Document FContentDocument;
        private Visibility FContentVisibility;
        private ReferencePlaneDesc FXReference;
        private ReferencePlaneDesc FYReference;
        private ReferencePlaneDesc FZReference;

        private ReferencePlaneDesc FAttachmentPlane;
        private Autodesk.Revit.DB.Transform FContentPosition;
        private Autodesk.Revit.DB.Transform FContentTransform;
        private Autodesk.Revit.DB.Transform FMemberTransform;
        private StaticPartData FPartInCreation;
        /// <summary>
        /// FParts holds every part made through NewPart. FPartInCreation is the most recent one,
        /// and it is the part that all part operations act on.
        /// </summary>
        private List<StaticPartData> FParts;

        private Element FBoundingBox;
        /// <summary>
        /// FVariables and FCreatedFiles are created once and exposed only through getters, so
        /// callers fill the same list objects in place.
        /// </summary>
        private IList<string> FVariables;
        private IList<string> FCreatedFiles;

        private bool FBatchMode;
        private bool FRollBackOnError;
        private StaticDocumentBuilder FBuilder;

        public StaticDocumentContext()
        {
            FTemplateFolder = string.Empty;
            FSATFilePath = string.Empty;
            FTargetTemplate = string.Empty;
            FTargetFolder = string.Empty;
            FTargetFile = string.Empty;
            FTargetFamily = string.Empty;
            FTargetSymbol = string.Empty;
            FTargetDocument = null;
            FContentTemplate = string.Empty;
            FContentFolder = string.Empty;
            FContentFile = string.Empty;
            FContentSymbol = string.Empty;
            FContentDocument = null;
            FXReference = null;
            FYReference = null;
            FZReference = null;
            FAttachmentPlane = null;
            FContentVisibility = new Visibility();
            // Each transform is a translation by the zero vector, so all three start as the
            // identity.
            FContentPosition = Transform.CreateTranslation(XYZ.Zero);
            FContentTransform = Transform.CreateTranslation(XYZ.Zero);
            FMemberTransform = Transform.CreateTranslation(XYZ.Zero);
            FParts = new List<StaticPartData>();
            FVariables = new List<string>();
            FCreatedFiles = new List<string>();
            FBoundingBox = null;
        }

        public string TemplateFolder
        {
            get { return FTemplateFolder; }
            set { FTemplateFolder = value; }
        }

        public string SATFilePath
        {
            get { return FSATFilePath; }
            set { FSATFilePath = value; }
        }

        public string TargetTemplate
        {
            get { return FTargetTemplate; }
            set { FTargetTemplate = value; }
        }

        /// <summary>
        /// The folder and template name are joined with Path.Combine through FileSystemPath. An
        /// empty TemplateFolder yields just the template name, and a rooted template name replaces
        /// the folder entirely.
        /// </summary>
        public string TargetTemplatePath
        {
            get { return FileSystemPath.Create(FTemplateFolder).Append(FTargetTemplate); }
        }

        public string TargetFolder
        {
            get { return FTargetFolder; }
            set { FTargetFolder = value; }
        }

        public string TargetFile
        {
            get { return FTargetFile; }
            set { FTargetFile = value; }
        }

        /// <summary>
        /// Follows the same joining rule as TargetTemplatePath, applied to TargetFolder and
        /// TargetFile.
        /// </summary>
        public string TargetFilePath
        {
            get { return FileSystemPath.Create(FTargetFolder).Append(FTargetFile); }
        }

        public string TargetFamily
        {
            get { return FTargetFamily; }
            set { FTargetFamily = value; }
        }

        public string TargetSymbol
        {
            get { return FTargetSymbol; }
            set { FTargetSymbol = value; }
        }

        public Document TargetDocument
        {
            get { return FTargetDocument; }
            set { FTargetDocument = value; }
        }

        public string ContentTemplate
        {
            get { return FContentTemplate; }
            set { FContentTemplate = value; }
        }

        /// <summary>
        /// Shares TemplateFolder with the target template, so only the file name differs between
        /// the two template paths.
        /// </summary>
        public string ContentTemplatePath
        {
            get { return FileSystemPath.Create(FTemplateFolder).Append(FContentTemplate); }
        }

        public string ContentFolder
        {
            get { return FContentFolder; }
            set { FContentFolder = value; }
        }

        public string ContentFile
        {
            get { return FContentFile; }
            set { FContentFile = value; }
        }

        /// <summary>
        /// Follows the same joining rule, applied to ContentFolder and ContentFile.
        /// </summary>
        public string ContentFilePath
        {
            get { return FileSystemPath.Create(FContentFolder).Append(FContentFile); }
        }

        public string ContentSymbol
        {
            get { return FContentSymbol; }
            set { FContentSymbol = value; }
        }

        public Document ContentDocument
        {
            get { return FContentDocument; }
            set { FContentDocument = value; }
        }

        public Visibility ContentVisibility
        {
            get { return FContentVisibility; }
            set { FContentVisibility = value; }
        }

        public ReferencePlaneDesc ContentXReference
        {
            get { return FXReference; }
            set { FXReference = value; }
        }

        public ReferencePlaneDesc ContentYReference
        {
            get { return FYReference; }
            set { FYReference = value; }
        }

        public ReferencePlaneDesc ContentZReference
        {
            get { return FZReference; }
            set { FZReference = value; }
        }

        public ReferencePlaneDesc ContentAttachmentPlane
        {
            get { return FAttachmentPlane; }
            set { FAttachmentPlane = value; }
        }

        public Autodesk.Revit.DB.Transform ContentPosition
        {
            get { return FContentPosition; }
            set { FContentPosition = value; }
        }

        public Autodesk.Revit.DB.Transform ContentTransform
        {
            get { return FContentTransform; }
            set { FContentTransform = value; }
        }

        public Autodesk.Revit.DB.Transform MemberTransform
        {
            get { return FMemberTransform; }
            set { FMemberTransform = value; }
        }

        /// <summary>
        /// Reads through to the current part's solid material and gives null when no part exists.
        /// Setting it with no part throws instead, since there is no part to store the value on.
        /// </summary>
        public Autodesk.Revit.DB.Material PartMaterial
        {
            get { return FPartInCreation == null ? null : FPartInCreation.SolidMaterial; }
            set
            {
                if (FPartInCreation == null)
                    throw new Exception("PartMaterial cannot be set. No part in creation");

                FPartInCreation.SolidMaterial = value;
            }
        }

        public Element BoundingBox
        {
            get { return FBoundingBox; }
            set { FBoundingBox = value; }
        }

        /// <summary>
        /// Returns the error count of the current part only, and 0 before the first NewPart. Errors
        /// recorded on earlier parts are not added in.
        /// </summary>
        public int Errors
        {
            get { return FPartInCreation == null ? 0 : FPartInCreation.Errors; }
        }

        /// <summary>
        /// The value is only stored here; the context itself never reads it.
        /// </summary>
        public bool RollBackOnError
        {
            get { return FRollBackOnError; }
            set { FRollBackOnError = value; }
        }

        /// <summary>
        /// The builder running the steps; the executors position content through it.
        /// </summary>
        public StaticDocumentBuilder Builder
        {
            get { return FBuilder; }
            set { FBuilder = value; }
        }

        /// <summary>
        /// There is no setter, so the list reference cannot be replaced; only its contents can
        /// change.
        /// </summary>
        public IList<string> Variables
        {
            get { return FVariables; }
        }

        public IList<string> CreatedFiles
        {
            get { return FCreatedFiles; }
        }

        /// <summary>
        /// The new part is bound to this context and to whatever ContentDocument holds at this
        /// moment. It becomes the current part and is appended to FParts.
        /// </summary>
        public void NewPart()
        {
            StaticPartData part = new StaticPartData(this, FContentDocument);
            FPartInCreation = part;
            FParts.Add(part);
        }

        /// <summary>
        /// Like every part operation below, this dereferences the current part, so calling it
        /// before any NewPart throws NullReferenceException.
        /// </summary>
        public void AddBody(GenericForm body)
        {
            FPartInCreation.AddPrimitive(body);
        }

        public void AddElement(Element element)
        {
            FPartInCreation.AddImport(element);
        }

        public void Merge()
        {
            FPartInCreation.Merge();
        }

        public void DestroyCurrentPart()
        {
            FPartInCreation.Destroy();
        }

        /// <summary>
        /// Destroys every listed part and empties the list. The current-part reference is kept, and
        /// when it is set, that part is put back as the list's only entry.
        /// </summary>
        public void DestroyAllParts()
        {
            foreach (StaticPartData part in FParts)
            {
                part.Destroy();
            }

            FParts.Clear();

            if (FPartInCreation != null)
                FParts.Add(FPartInCreation);
        }

        public void AddError()
        {
            FPartInCreation.AddError();
        }
    }

    /// <summary>
    /// Pairs a Revit reference with its direction and orientation flags. All three values are fixed
    /// at construction and exposed read-only.
    /// </summary>
    public class ReferencePlaneDesc
    {
        private ReferenceDirection direction;
        private ReferenceOrientation orientation;
        private Autodesk.Revit.DB.Reference plane;

        public ReferencePlaneDesc(ReferenceDirection _direction, ReferenceOrientation _orientation, Autodesk.Revit.DB.Reference _plane)
        {
            direction = _direction;
            orientation = _orientation;
            plane = _plane;
        }

        public ReferenceDirection Direction
        {
            get { return direction; }
        }

        public ReferenceOrientation Orientation
        {
            get { return orientation; }
        }

        public Autodesk.Revit.DB.Reference Plane
        {
            get { return plane; }
        }
    }
}
