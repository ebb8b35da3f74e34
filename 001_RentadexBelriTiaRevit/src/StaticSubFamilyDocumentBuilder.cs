using System;
using System.Windows.Forms;
using System.IO.Compression;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Builds a family document placed inside a host family. It starts with an identity transform,
	/// no source document, and empty target family and type names.
	/// </summary>
	public class StaticSubFamilyDocumentBuilder : StaticFamilyDocumentBuilder
    {
        private string templateFolder;
        private IntPtr sourceDocument = IntPtr.Zero;
        private string targetFamily = string.Empty;
        private string targetSymbol = string.Empty;
        private Transform targetPosition = Transform.Identity;
        /// <summary>
        /// Defaults to work-plane based placement until it is changed.
        /// </summary>
        private bool isWorkPlaneBased = true;

        public StaticSubFamilyDocumentBuilder(UIApplication _application) : base(_application)
        {

        }
    }
}
