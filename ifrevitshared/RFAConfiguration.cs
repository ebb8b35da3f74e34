/*
 * Holds the data that a configurator family is built from and builds that family.
 * ConfiguratorDocumentBuilder loads each input meta document in turn and makes a content
 * sub-family from it. It records the content, its symbol, its configuration, its meta attributes
 * and its connectors in dictionaries keyed by name. Only after every input is loaded does
 * CreateConfigurations read those dictionaries, inside one transaction, to add Yes/No symbol
 * parameters, text attribute parameters and one family type per configuration. The other classes
 * hold values; the builder reads ConfigurationContent and MetaAttributeDefinition, and compares
 * ConnectorFamilyContent values by connector diameter.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// One catalogue configuration: its name, the symbols it uses, and meta and shared attribute
    /// values keyed by name.
    /// </summary>
    public class ConfigurationContent
    {
        private string FConfigurationName;
        private string FMIdent;
        /// <summary>
        /// Symbol names shown by this configuration. CreateContent adds each name at most once, and
        /// CreateConfigurations sets a symbol's Yes/No parameter to 1 for this type only when the
        /// name is in this list.
        /// </summary>
        private IList<string> FSymbols;

        /// <summary>
        /// Attribute name to value for this configuration. CreateConfigurations writes these into
        /// the type's text parameters, and any attribute name missing here is written as an empty
        /// string.
        /// </summary>
        private IDictionary<string, string> FMetaAttributes;
        private IDictionary<string, string> FSharedAttributes;

        /// <summary>
        /// Every string starts empty and every collection starts empty, so a new configuration can
        /// be filled in without null checks.
        /// </summary>
        public ConfigurationContent()
        {
            FConfigurationName = string.Empty;
            FSymbols = new List<string>();
            FMIdent = string.Empty;
            FMetaAttributes = new Dictionary<string, string>();
            FSharedAttributes = new Dictionary<string, string>();
        }

        public string ConfigurationName
        {
            get { return FConfigurationName; }
            set { FConfigurationName = value; }
        }

        public string MIdent
        {
            get { return FMIdent; }
            set { FMIdent = value; }
        }

        public IList<string> Symbols
        {
            get { return FSymbols; }
            set { FSymbols = value; }
        }

        public IDictionary<string, string> MetaAttributes
        {
            get { return FMetaAttributes; }
            set { FMetaAttributes = value; }
        }

        public IDictionary<string, string> SharedAttributes
        {
            get { return FSharedAttributes; }
            set { FSharedAttributes = value; }
        }
    }

    /// <summary>
    /// Connector data for one system type. ParameterValues is keyed by the same names that
    /// CompareConnectorFamilyDiameters matches between families.
    /// </summary>
    public class ConnectorFamilyContent
    {
        private string FSystemType;
        private IList<string> FFamilyInstances;
        private IList<string> FParameterNames;
        private IDictionary<string, bool> FParameterVaryings;
        private IDictionary<string, ConnectorDesc> FParameterValues;
        private Autodesk.Revit.DB.FamilyInstance FHostElement;
        /// <summary>
        /// CompareConnectorFamilyDiameters returns false whenever this is null on either side.
        /// </summary>
        private Autodesk.Revit.DB.ConnectorElement FConnectorElement;
        /// <summary>
        /// Public field with no initial value, so it stays null until assigned.
        /// </summary>
        public Autodesk.Revit.DB.XYZ HostDisplacement;

        /// <summary>
        /// HostElement and ConnectorElement are left null here, unlike the collections.
        /// </summary>
        public ConnectorFamilyContent()
        {
            FSystemType = string.Empty;
            FFamilyInstances = new List<string>();
            FParameterNames = new List<string>();
            FParameterVaryings = new Dictionary<string, bool>();
            FParameterValues = new Dictionary<string, ConnectorDesc>();
        }

        public string SystemType
        {
            get { return FSystemType; }
            set { FSystemType = value; }
        }

        public IList<string> FamilyInstances
        {
            get { return FFamilyInstances; }
            set { FFamilyInstances = value; }
        }

        public IList<string> ParameterNames
        {
            get { return FParameterNames; }
            set { FParameterNames = value; }
        }

        public IDictionary<string, bool> ParameterVaryings
        {
            get { return FParameterVaryings; }
            set { FParameterVaryings = value; }
        }

        public IDictionary<string, ConnectorDesc> ParameterValues
        {
            get { return FParameterValues; }
            set { FParameterValues = value; }
        }

        public Autodesk.Revit.DB.FamilyInstance HostElement
        {
            get { return FHostElement; }
            set { FHostElement = value; }
        }

        public Autodesk.Revit.DB.ConnectorElement ConnectorElement
        {
            get { return FConnectorElement; }
            set { FConnectorElement = value; }
        }
    }

    /// <summary>
    /// One meta attribute shared by all configurations. CreateContent creates it as text in the
    /// data group the first time an input names the attribute, and CreateConfigurations sets
    /// Parameter to the family parameter it adds, using the data group and text type directly
    /// rather than reading Group or ParameterType.
    /// </summary>
    public class MetaAttributeDefinition
    {
        private string FName;
        private string FDescription;
        private string FGroup;
        private string FParameterType;
        private string FStorageType;
        private string FUnits;
        private Autodesk.Revit.DB.FamilyParameter FParameter;

        public MetaAttributeDefinition()
        {
            FName = string.Empty;
            FDescription = string.Empty;
            FGroup = string.Empty;
            FParameterType = string.Empty;
            FStorageType = string.Empty;
            FUnits = string.Empty;
            FParameter = null;
        }

        public string Name
        {
            get { return FName; }
            set { FName = value; }
        }

        public string Description
        {
            get { return FDescription; }
            set { FDescription = value; }
        }

        public string Group
        {
            get { return FGroup; }
            set { FGroup = value; }
        }

        public string ParameterType
        {
            get { return FParameterType; }
            set { FParameterType = value; }
        }

        public string StorageType
        {
            get { return FStorageType; }
            set { FStorageType = value; }
        }

        public string Units
        {
            get { return FUnits; }
            set { FUnits = value; }
        }

        public Autodesk.Revit.DB.FamilyParameter Parameter
        {
            get { return FParameter; }
            set { FParameter = value; }
        }
    }

    /// <summary>
    /// Name, origin, units and group of a shared attribute, plus its family parameter; all strings
    /// start empty and Parameter starts null.
    /// </summary>
    public class SharedAttributeDefinition
    {
        private string FName;
        private string FOrigin;
        private string FUnits;
        private string FGroup;
        private Autodesk.Revit.DB.FamilyParameter FParameter;

        public SharedAttributeDefinition()
        {
            FName = string.Empty;
            FOrigin = string.Empty;
            FUnits = string.Empty;
            FGroup = string.Empty;
            FParameter = null;
        }

        public string Name
        {
            get { return FName; }
            set { FName = value; }
        }

        public string Origin
        {
            get { return FOrigin; }
            set { FOrigin = value; }
        }

        public string Units
        {
            get { return FUnits; }
            set { FUnits = value; }
        }

        public string Group
        {
            get { return FGroup; }
            set { FGroup = value; }
        }

        public Autodesk.Revit.DB.FamilyParameter Parameter
        {
            get { return FParameter; }
            set { FParameter = value; }
        }
    }

    /// <summary>
    /// Targets starts empty and Parameter stays null until a family parameter is created for this
    /// expression.
    /// </summary>
    public class ExpressionAttributeDefinition
    {
        public string Name;
        public IDictionary<string, string> Targets;
        public Autodesk.Revit.DB.FamilyParameter Parameter;

        public ExpressionAttributeDefinition()
        {
            Name = string.Empty;
            Targets = new Dictionary<string, string>();
            Parameter = null;
        }
    }

    /// <summary>
    /// The dictionaries below are filled by CreateContent, one input at a time, and read by
    /// CreateConfigurations, so their keys tie contents, symbols and configurations together by
    /// name.
    /// </summary>
    public class ConfiguratorDocumentBuilder : StaticRootFamilyDocumentBuilder
    {
        /// <summary>
        /// When set, CreateCreationContext derives the target file name from the target family
        /// name.
        /// </summary>
        private bool FFileNameIsFamilyName;

        private IList<string> inputFilePaths;
        /// <summary>
        /// Keyed by content name, which is the Content option or else the input file name without
        /// extension. A later input with the same name replaces the earlier entry.
        /// </summary>
        private IDictionary<string, LODContent> contents;
        /// <summary>
        /// Keyed by symbol name. Several contents that share a symbol add their content names to
        /// its LODs list.
        /// </summary>
        private IDictionary<string, SymbolContent> symbols;

        private IDictionary<string, LODInstance> contentInstances;
        private IDictionary<string, SymbolInstance> symbolInstances;

        /// <summary>
        /// Keyed by configuration name, which defaults to the symbol name when an input has no
        /// Configuration option.
        /// </summary>
        private IDictionary<string, ConfigurationContent> configurations;
        /// <summary>
        /// One definition per attribute name across all inputs.
        /// </summary>
        private IDictionary<string, MetaAttributeDefinition> metaAttributes;
        private IDictionary<string, SharedAttributeDefinition> sharedAttributes;
        private IDictionary<string, ExpressionAttributeDefinition> expressionAttributes;

        /// <summary>
        /// Connector descriptions keyed by content name.
        /// </summary>
        private IDictionary<string, IList<ConnectorDesc>> connectors;
        /// <summary>
        /// Names of the Yes/No symbol parameters added in CreateConfigurations; stays empty when
        /// BuildSymbols is false.
        /// </summary>
        private IList<string> visibilityParameters;

        public ConfiguratorDocumentBuilder(Autodesk.Revit.UI.UIApplication _app)
            : base(_app)
        {
            // Cross links are turned off for configurator documents before any collection is set
            // up.
            BuildCrossLinks = false;
            FFileNameIsFamilyName = false;
            inputFilePaths = new List<string>();
            contents = new Dictionary<string, LODContent>();
            symbols = new Dictionary<string, SymbolContent>();
            contentInstances = new Dictionary<string, LODInstance>();
            symbolInstances = new Dictionary<string, SymbolInstance>();
            configurations = new Dictionary<string, ConfigurationContent>();
            metaAttributes = new Dictionary<string, MetaAttributeDefinition>();
            sharedAttributes = new Dictionary<string, SharedAttributeDefinition>();
            expressionAttributes = new Dictionary<string, ExpressionAttributeDefinition>();
            connectors = new Dictionary<string, IList<ConnectorDesc>>();
            visibilityParameters = new List<string>();
        }

        public bool FileNameIsFamilyName
        {
            get { return FFileNameIsFamilyName; }
            set { FFileNameIsFamilyName = value; }
        }

        /// <summary>
        /// The 3D meta documents of the contents (creation options Content, Symbol, Configuration, MIdent, LOD, and
        /// Attributes naming options whose values are the configuration's attributes); none builds SourcePath as the only one.
        /// </summary>
        public IList<string> InputFilePaths
        {
            get { return inputFilePaths; }
        }

        protected override unsafe StaticDocumentContext CreateCreationContext(m3dDocumentC* pMetaDocument)
        {
            StaticDocumentContext context = base.CreateCreationContext(pMetaDocument);
            // Example: TargetFamily "Valve" gives TargetFile "Valve.rfa", replacing whatever the
            // base context set.
            if (FFileNameIsFamilyName)
                context.TargetFile = context.TargetFamily + ".rfa";
            return context;
        }

        /// <summary>
        /// Each input becomes a content sub-family placed in the configurator; then the symbols, attributes and
        /// configurations are made family parameters and types.
        /// </summary>
        protected override unsafe void CreateContents(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
        {
            // With no input paths, the builder's own sourcePath is the single input. Only the
            // first input is marked as main content.
            IList<string> inputs = inputFilePaths.Count > 0 ? inputFilePaths : new List<string> { sourcePath };
            for (int i = 0; i < inputs.Count; ++i)
                CreateContent(context, inputs[i], i == 0);
            // Must run after the loop, since it reads the symbols, configurations and attributes
            // that every CreateContent call has added.
            CreateConfigurations(context);
        }

        private unsafe void CreateContent(StaticDocumentContext context, string path, bool mainContent)
        {
            // Released in the finally block, so the meta document is freed even when building the
            // sub-family throws.
            m3dDocumentC* input = (m3dDocumentC*)Module1.LoadMetaDocument(path);
            try
            {
                string name = Option(input, "Content", System.IO.Path.GetFileNameWithoutExtension(path));
                // The LOD letters are matched case-sensitively: the default "CMF" shows the
                // content at all three levels, "CF" hides it at medium only, and "cmf" hides it at
                // every level. Other letters have no effect.
                string lod = Option(input, "LOD", "CMF");
                LODContent content = new LODContent { MainContent = mainContent, SourceFilePath = path, SymbolName = Option(input, "Symbol", name), MIdent = Option(input, "MIdent", string.Empty) };
                content.VisibleInCoarse = lod.Contains("C");
                content.VisibleInMedium = lod.Contains("M");
                content.VisibleInFine = lod.Contains("F");
                // The sub-family is built from the loaded document into the target folder, placed
                // at the context's content transform and hosted in the target document.
                StaticSubFamilyDocumentBuilder builder = new StaticSubFamilyDocumentBuilder(application) { SourceDocument = (System.IntPtr)input, TemplateFolder = context.TemplateFolder, TargetFolder = context.TargetFolder, TargetFamily = name, TargetSymbol = content.SymbolName, TargetPosition = context.ContentTransform, HostDocument = context.TargetDocument, UseContentIn2D = UseContentIn2D, UseBoundingBoxIn2D = UseBoundingBoxIn2D };
                content.DocumentPath = builder.Construct().PathName;
                content.FamilySymbol = builder.Instance.Symbol;
                context.CreatedFiles.Add(content.DocumentPath);
                contents[name] = content;
                // The family parameter name is the symbol name, the same name CreateConfigurations
                // gives the symbol's Yes/No parameter.
                contentInstances[name] = new LODInstance { InstanceName = name, SymbolName = content.SymbolName, MIdent = content.MIdent, FamilyParameterName = content.SymbolName, Position = context.ContentTransform, FamilyInstance = builder.Instance };
                SymbolContent symbol;
                // The first content with a symbol name creates the symbol and fixes its MIdent;
                // later contents with that name only add to its LODs.
                if (!symbols.TryGetValue(content.SymbolName, out symbol))
                    symbols[content.SymbolName] = symbol = new SymbolContent { SymbolName = content.SymbolName, MIdent = content.MIdent };
                symbol.LODs.Add(name);
                string configurationName = Option(input, "Configuration", content.SymbolName);
                ConfigurationContent configuration;
                // As with symbols, the first content naming a configuration creates it and fixes
                // its MIdent.
                if (!configurations.TryGetValue(configurationName, out configuration))
                    configurations[configurationName] = configuration = new ConfigurationContent { ConfigurationName = configurationName, MIdent = content.MIdent };
                if (!configuration.Symbols.Contains(content.SymbolName))
                    configuration.Symbols.Add(content.SymbolName);
                // Attributes is a comma-separated list of option names, and each name's own option
                // supplies the value, or empty if it is absent. Empty entries are dropped, so
                // "A,,B" gives A and B, but names are not trimmed, so "A, B" gives "A" and " B".
                foreach (string attribute in Option(input, "Attributes", string.Empty).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    // If two inputs set the same attribute for one configuration, the later
                    // input's value wins.
                    configuration.MetaAttributes[attribute] = Option(input, attribute, string.Empty);
                    if (!metaAttributes.ContainsKey(attribute))
                        metaAttributes[attribute] = new MetaAttributeDefinition { Name = attribute, Group = "PG_DATA", ParameterType = "Text", StorageType = "String" };
                }
                // Any earlier entry under this content name is replaced.
                connectors[name] = CreateConnectors(context, input, name);
            }
            finally
            {
                Module1.ReleaseMetaDocument((mDocumentC*)input);
            }
        }

        /// <summary>
        /// With BuildSymbols each symbol gets a Yes/No parameter showing its contents; each configuration becomes a
        /// family type that shows its symbols and holds its own attribute values, the others empty.
        /// </summary>
        private void CreateConfigurations(StaticDocumentContext context)
        {
            Autodesk.Revit.DB.FamilyManager manager = context.TargetDocument.FamilyManager;
            // One transaction covers all parameters and types, and it is committed only after
            // every type is filled.
            Autodesk.Revit.DB.Transaction transaction = StartTransaction("CreateConfigurations", context.TargetDocument);
            // Without BuildSymbols no Yes/No parameters exist, so symbolInstances stays empty and
            // the per-type loop below sets no visibility values.
            if (BuildSymbols)
                foreach (SymbolContent symbol in symbols.Values)
                {
                    SymbolInstance instance = new SymbolInstance { InstanceName = symbol.SymbolName, SymbolName = symbol.SymbolName, MIdent = symbol.MIdent, FamilyParameterName = symbol.SymbolName, LODs = symbol.LODs };
                    // A type parameter in the visibility group. Each content in the symbol's LODs
                    // has its built-in visibility parameter associated to it, so one value shows
                    // or hides all of that symbol's contents.
                    instance.FamilyParameter = manager.AddParameter(symbol.SymbolName, Autodesk.Revit.DB.GroupTypeId.Visibility, Autodesk.Revit.DB.SpecTypeId.Boolean.YesNo, false);
                    // LODs holds content names, which are the keys of contentInstances.
                    foreach (string lod in symbol.LODs)
                        manager.AssociateElementParameterToFamilyParameter(contentInstances[lod].FamilyInstance.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.IS_VISIBLE_PARAM), instance.FamilyParameter);
                    symbolInstances[symbol.SymbolName] = instance;
                    visibilityParameters.Add(symbol.SymbolName);
                }
            // Added once per attribute, before any type exists, so every configuration type below
            // gets a value for each.
            foreach (MetaAttributeDefinition attribute in metaAttributes.Values)
                attribute.Parameter = manager.AddParameter(attribute.Name, Autodesk.Revit.DB.GroupTypeId.Data, Autodesk.Revit.DB.SpecTypeId.String.Text, false);
            foreach (ConfigurationContent configuration in configurations.Values)
            {
                // NewType makes the new type current, so the Set calls that follow write this
                // configuration's values only.
                manager.NewType(configuration.ConfigurationName);
                foreach (SymbolInstance instance in symbolInstances.Values)
                    manager.Set(instance.FamilyParameter, configuration.Symbols.Contains(instance.SymbolName) ? 1 : 0);
                foreach (MetaAttributeDefinition attribute in metaAttributes.Values)
                {
                    string value;
                    // Attributes this configuration never set are written as empty strings, not
                    // left with another type's value.
                    manager.Set(attribute.Parameter, configuration.MetaAttributes.TryGetValue(attribute.Name, out value) ? value : string.Empty);
                }
            }
            transaction.Commit();
        }

        /// <summary>
        /// Two connector families count as equal in diameter only if both connector elements exist
        /// and both carry the pipe diameter parameter. Every key in lhs.ParameterValues must also
        /// be in rhs, and for each key both descriptions must have a CONNECTOR_DIAMETER value with
        /// equal strings. The check is one-directional: keys that only rhs has are not compared.
        /// Values are compared as text, so "50" and "50.0" count as different.
        /// </summary>
        private bool CompareConnectorFamilyDiameters(ConnectorFamilyContent lhs, ConnectorFamilyContent rhs)
        {
            // When either connector element is null, control skips to the final return false.
            if ((lhs.ConnectorElement != null) && (rhs.ConnectorElement != null))
            {
                Autodesk.Revit.DB.Parameter lhsDiameter =
                    lhs.ConnectorElement.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);
                Autodesk.Revit.DB.Parameter rhsDiameter =
                    rhs.ConnectorElement.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);

                // The built-in parameters only gate the comparison; their values are never read.
                // The diameters actually compared come from ParameterValues.
                if ((lhsDiameter != null) && (rhsDiameter != null))
                {
                    foreach (KeyValuePair<string, ConnectorDesc> lhsPair in lhs.ParameterValues)
                    {
                        string lName = lhsPair.Key;

                        if (!rhs.ParameterValues.ContainsKey(lName))
                            return false;

                        ConnectorDesc lhsDesc = lhsPair.Value;
                        // The key was checked just above, so this lookup finds an entry.
                        ConnectorDesc rhsDesc = rhs.ParameterValues[lName];
                        ConnectorParameterValue lhsParam = lhsDesc.GetParameter("CONNECTOR_DIAMETER");
                        ConnectorParameterValue rhsParam = rhsDesc.GetParameter("CONNECTOR_DIAMETER");

                        if ((lhsParam == null) || (rhsParam == null))
                            return false;

                        if (lhsParam.Value != rhsParam.Value)
                            return false;
                    }

                    // Also reached when lhs.ParameterValues is empty, so two families with no
                    // entries on the left count as matching.
                    return true;
                }
                else
                    return false;
            }

            // Reached only when at least one connector element is null.
            return false;
        }
    }
}
