using System;
using System.Collections.Generic;
using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;
using View = Autodesk.Revit.DB.View;
using XYZ = Autodesk.Revit.DB.XYZ;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>Static connector type manager.</summary>
    public static partial class ConnectorTypes
    {
        static ConnectorTypes()
        {
            connectorTypes = new List<ConnectorTypeDesc>();
            // The static constructor runs once per AppDomain and builds one descriptor for each
            // "CPClassMapping" option key. If it throws, every later use of ConnectorTypes fails
            // with TypeInitializationException.
            foreach (String classMapping in ConfigurationUtils.GetGlobalOptionKeys("CPClassMapping",""))
            {
                ConnectorTypeDesc connectorType = CreateConnectorType(classMapping);
                connectorTypes.Add(connectorType);
            }
        }

        static private IList<ConnectorTypeDesc> connectorTypes;

        /// <summary>
        /// The descriptor of a catalog connector class, or null when the options configure none.
        /// </summary>
        static public ConnectorTypeDesc GetConnectorType(String classMapping)
        {
            foreach (ConnectorTypeDesc connectorType in connectorTypes)
            {
                if (connectorType.Name == classMapping)
                {
                    return connectorType;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the descriptor of one catalog connector class from the option section
        /// "CPClassMapping.[classMapping]"; each key of its "Parameters" section is a Revit connector
        /// parameter, valued with the catalog variable and typed by the section beneath it.
        /// Absent options keep the descriptor's defaults.
        /// </summary>
        static public ConnectorTypeDesc CreateConnectorType(String classMapping)
        {
            String section = "CPClassMapping." + classMapping;
            ConnectorTypeDesc connectorType = new ConnectorTypeDesc(classMapping);
            connectorType.Classification = ConfigurationUtils.GetGlobalOption(section, "Classification") ?? connectorType.Classification;
            connectorType.Class = ConfigurationUtils.GetGlobalOption(section, "Class") ?? connectorType.Class;
            connectorType.SystemType = ConfigurationUtils.GetGlobalOption(section, "SystemType") ?? connectorType.SystemType;
            foreach (String name in ConfigurationUtils.GetGlobalOptionKeys(section + ".Parameters", ""))
            {
                String parameterSection = section + ".Parameters." + name;
                ConnectorParameterDesc parameter = new ConnectorParameterDesc(name);
                parameter.Variable = ConfigurationUtils.GetGlobalOption(section + ".Parameters", name) ?? parameter.Variable;
                parameter.SystemType = ConfigurationUtils.GetGlobalOption(parameterSection, "SystemType") ?? parameter.SystemType;
                parameter.VariableType = ConfigurationUtils.GetGlobalOption(parameterSection, "VariableType") ?? parameter.VariableType;
                connectorType.Parameters.Add(parameter);
            }
            return connectorType;
        }
    }
}
