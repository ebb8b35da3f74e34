namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// The applications of this process: the local one, or a remoting proxy to the other process.
    /// </summary>
    public static class Services
    {
        public static ICadApplication CadApplication { get; set; }

        public static IWebApplication WebApplication { get; set; }
    }
}
