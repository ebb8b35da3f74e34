using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// The Revit UI application bound while a command or an external event runs; null outside of it.
    /// </summary>
    public static class ApplicationContext
    {
        private static volatile UIApplication uiContext;
        private static volatile bool isUICommandRunning;

        public static string PluginName
        {
            get { return "BelriTia"; }
        }

        public static UIApplication UIContext
        {
            get { return uiContext; }
        }

        public static bool IsUICommandRunning
        {
            get { return isUICommandRunning; }
        }

        public static void BindContext(UIApplication context, bool uiCommandRunning)
        {
            uiContext = context;
            isUICommandRunning = uiCommandRunning;
        }
    }
}
