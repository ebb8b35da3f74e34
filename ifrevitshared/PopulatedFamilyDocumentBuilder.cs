using System;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Provides all of the function required to create new Revit family documents representing
    /// fully populated Populated Part .RFA files.
    /// </summary>
    public class PopulatedFamilyDocumentBuilder
    {
        private UIApplication application;

        private string sourceFilePath;

        private EventHandler<FailuresProcessingEventArgs> eventHandler;

        /// <summary>
        /// Constructor initializes all of the key parameters
        /// required to properly execute the Populated family document
        /// builder algorithm.
        /// </summary>
        /// <param name="_application">Revit UIApplication object representing the Revit application host instance</param>
        public PopulatedFamilyDocumentBuilder(UIApplication _application)
        {
            application = _application;

            sourceFilePath = string.Empty;

            // The delegate is created once and kept so the same instance can be attached to
            // failure processing and later detached again.
            eventHandler = new EventHandler<FailuresProcessingEventArgs>(this.OnFailuresProcessing);
        }

        private void OnFailuresProcessing(object sender, FailuresProcessingEventArgs args)
        {
            FailuresAccessor accessor = args.GetFailuresAccessor();

            // Every warning is dropped so that failure processing does not stop on them; errors
            // are left untouched.
            accessor.DeleteAllWarnings();
        }
    }
}
