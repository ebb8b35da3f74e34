using System;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// The Autodesk Revit external application lifecycle managing the addition and removal
    /// of BelriTia add-in functionality within the Revit application window.
    /// </summary>
    public class RevitPluginLoaderNet : IExternalApplication, IDisposable
    {
        public RevitPluginLoaderNet()
        {
        }

        /// <summary>
        /// Revit method called when the Revit application host is started.  The RevitPluginNet instance is initialized
        /// here to install the BelriTia customizations to the Revit UI.
        /// </summary>
        /// <param name="application">Revit UIControlledApplication instance representing the Revit UI application host</param>
        /// <returns></returns>
        public virtual Autodesk.Revit.UI.Result OnStartup(UIControlledApplication application)
        {
            // The handler must be in place before InitInstance so the shared library can be
            // resolved when RevitPluginNet first loads it.
            System.AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;

            InitInstance(application);

            return Result.Succeeded;
        }

        // Kept out of OnStartup: compiling a method that names RevitPluginNet loads the shared
        // library, so only a method compiled after the handler is in place may name it.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void InitInstance(UIControlledApplication application)
        {
            RevitPluginNet.InitInstance(application);
        }

        /// <summary>
        /// Revit method called when the Revit application host is exited.  The RevitPluginNet instance is torn down
        /// here to un-install the BelriTia customizations from the Revit UI.
        /// </summary>
        /// <param name="application">Revit UIControlledApplication instance representing the Revit UI application host</param>
        /// <returns></returns>
        public virtual Autodesk.Revit.UI.Result OnShutdown(UIControlledApplication application)
        {
            RevitPluginNet.Teardown();

            return Result.Succeeded;
        }

        public System.Reflection.Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            string requested = e.Name;

            // Any requested name that contains this text is loaded from the shared folder beside
            // the add-in; every other request returns null and is left to the default lookup.
            string check = "ifrevitshared";

            if(requested.Contains(check))
            {
                // Relative to the folder of this assembly, so the shared library sits in
                // Common\x64 next to the add-in folder.
                const string folder = "..\\Common\\x64";

                string file = "ifrevitshared.dll";

                string bin = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

                return System.Reflection.Assembly.LoadFile(System.IO.Path.Combine(bin, folder, file));
            }

            return null;
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }
    }
}
