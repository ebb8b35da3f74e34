using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// The add-in itself: created by RevitPluginLoaderNet.OnStartup, it keeps the scripting root, the
    /// meta executors, the command prototypes and the GUI manager, and releases them in reverse order.
    /// </summary>
    public class RevitPluginNet : IDisposable
    {
        private static RevitPluginNet instance;

        /// <summary>
        /// Fixed, so Revit finds the same dockable browser pane in every session.
        /// </summary>
        private static readonly Guid paneGuid = new Guid("cae5b399-f0f6-4df0-a0e4-42d450584a15");

        private ScriptingRootProxy scriptingRoot;
        private IList<MetaComExecutor> executors;
        private IList<Command> commands;

        public static RevitPluginNet InitInstance(UIControlledApplication app)
        {
            if (instance == null)
            {
                // Revit looks for assemblies in its own folder only: the packages beside this library are loaded from here.
                AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
                {
                    string file = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(RevitPluginNet).Assembly.Location), new System.Reflection.AssemblyName(e.Name).Name + ".dll");
                    return System.IO.File.Exists(file) ? System.Reflection.Assembly.LoadFrom(file) : null;
                };
                instance = new RevitPluginNet(app);
            }

            return instance;
        }

        public static RevitPluginNet Instance()
        {
            return instance;
        }

        public static void Teardown()
        {
            if (instance != null)
            {
                instance.Dispose();
            }

            instance = null;
        }

        private RevitPluginNet(UIControlledApplication app)
        {
            scriptingRoot = new ScriptingRootProxy(app);
            new SelectionManagerProxy(scriptingRoot);

            executors = Injector.InstantiateDerivers<MetaComExecutor>();

            commands = Injector.InstantiateDerivers<Command, ScriptingRootProxy>(scriptingRoot);
            foreach (Command command in commands)
            {
                Module1.RegisterCommand(command);
            }

            TypeConversionUtils.AddTypeConversions(Injector.InstantiateImplementors<TypeConversion>());
            FileExportUtils.Register(Injector.InstantiateImplementors<FileExporter>(), app);

            GuiManager.InitInstance(app, paneGuid);
        }

        protected virtual unsafe void Dispose(bool disposing)
        {
            if (disposing)
            {
                GuiManager.Teardown();

                Module1.UnregisterCommands();
                commands.Clear();

                foreach (MetaComExecutor executor in executors)
                {
                    Module1.ReleaseMetaComAdapter(executor.Adapter);
                }
                executors.Clear();

                scriptingRoot.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
