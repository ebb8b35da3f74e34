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
    }
}
