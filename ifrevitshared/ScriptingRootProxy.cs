/*
 * Wraps the Revit UI application as a context object; explicit disposal releases the scripting
 * application through Module1 and clears the stored application reference.
 */
using System;

namespace Rentadex.BelriTia.Revit
{
    public class ScriptingRootProxy : ContextObject, IDisposable
    {
        public ScriptingRootProxy(Autodesk.Revit.UI.UIControlledApplication application) : base(application)
        {
        }

        private void ReleaseApplication()
        {
            global::Module1.ReleaseScriptingApplication();

            this.RevitUIControlledApplication = null;

            GC.KeepAlive(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A call with false releases nothing.
            if (disposing)
            {
                this.ReleaseApplication();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }
    }
}
