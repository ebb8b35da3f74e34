using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Provides all of the function required to create new Revit family documents representing
    /// functionally/geometrically empty Part Library .RFA files.
    /// </summary>
    public class PartLibraryDocumentBuilder
    {
        private UIApplication application;

        private UnitSystem unitSystem;

        private string sourceFolder;

        /// <summary>
        /// Constructor initializes all of the key parameters
        /// required to properly execute the Part Library document
        /// builder algorithm.
        /// </summary>
        /// <param name="_application">Revit UIApplication object representing the Revit application host instance</param>
        public PartLibraryDocumentBuilder(UIApplication _application)
        {
            application = _application;

            // Starts out imperial with no source folder; both are assigned before a build.
            unitSystem = UnitSystem.Imperial;

            sourceFolder = String.Empty;
        }
    }
}
