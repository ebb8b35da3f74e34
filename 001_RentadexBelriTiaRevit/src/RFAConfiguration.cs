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
        private IList<string> FSymbols;

        private IDictionary<string, string> FMetaAttributes;
        private IDictionary<string, string> FSharedAttributes;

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
        private Autodesk.Revit.DB.ConnectorElement FConnectorElement;
        /// <summary>
        /// Public field with no initial value, so it stays null until assigned.
        /// </summary>
        public Autodesk.Revit.DB.XYZ HostDisplacement;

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

    public class ConfiguratorDocumentBuilder : StaticRootFamilyDocumentBuilder
    {
        private bool FFileNameIsFamilyName;

        private IList<string> inputFilePathes;
        private IDictionary<string, LODContent> contents;
        private IDictionary<string, SymbolContent> symbols;

        private IDictionary<string, LODInstance> contentInstances;
        private IDictionary<string, SymbolInstance> symbolInstances;

        private IDictionary<string, ConfigurationContent> configurations;
        private IDictionary<string, MetaAttributeDefinition> metaAttributes;
        private IDictionary<string, SharedAttributeDefinition> sharedAttributes;
        private IDictionary<string, ExpressionAttributeDefinition> expressionAttributes;

        private IDictionary<string, IList<ConnectorDesc>> connectors;
        private IList<string> visibilityParameters;

        public ConfiguratorDocumentBuilder(Autodesk.Revit.UI.UIApplication _app)
            : base(_app)
        {
            // Cross links are turned off for configurator documents before any collection is set
            // up.
            BuildCrossLinks = false;
            FFileNameIsFamilyName = false;
            inputFilePathes = new List<string>();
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
        /// Two connector families count as equal in diameter only if both connector elements exist
        /// and both carry the pipe diameter parameter. Every key in lhs.ParameterValues must also
        /// be in rhs, and for each key both descriptions must have a CONNECTOR_DIAMETER value with
        /// equal strings. The check is one-directional: keys that only rhs has are not compared.
        /// Values are compared as text, so "50" and "50.0" count as different.
        /// </summary>
        private bool CompareConnectorFamilyDiameters(ConnectorFamilyContent lhs, ConnectorFamilyContent rhs)
        {
            if ((lhs.ConnectorElement != null) && (rhs.ConnectorElement != null))
            {
                Autodesk.Revit.DB.Parameter lhsRadius =
                    lhs.ConnectorElement.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);
                Autodesk.Revit.DB.Parameter rhsRadius =
                    rhs.ConnectorElement.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.RBS_PIPE_DIAMETER_PARAM);

                // The built-in parameters only gate the comparison; their values are never read.
                // The diameters actually compared come from ParameterValues.
                if ((lhsRadius != null) && (rhsRadius != null))
                {
                    foreach (KeyValuePair<string, ConnectorDesc> lhsPair in lhs.ParameterValues)
                    {
                        string lName = lhsPair.Key;

                        if (!rhs.ParameterValues.ContainsKey(lName))
                            return false;

                        ConnectorDesc lhsDesc = lhsPair.Value;
                        ConnectorDesc rhsDesc = rhs.ParameterValues[lName];
                        ConnectorParameterValue lhsParam = lhsDesc.GetParameter("CONNECTOR_DIAMETER");
                        ConnectorParameterValue rhsParam = rhsDesc.GetParameter("CONNECTOR_DIAMETER");

                        if ((lhsParam == null) || (rhsParam == null))
                            return false;

                        string rValue = rhsParam.Value;

                        if (lhsParam.Value != rValue)
                            return false;
                    }

                    // Also reached when lhs.ParameterValues is empty, so two families with no
                    // entries on the left count as matching.
                    return true;
                }
                else
                    return false;
            }

            return false;
        }
    }
}
