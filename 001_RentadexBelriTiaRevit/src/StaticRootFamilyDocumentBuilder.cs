using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Root family builder; every optional feature starts on, and the source and target fields
	/// start empty or zero.
	/// </summary>
	public abstract class StaticRootFamilyDocumentBuilder : StaticFamilyDocumentBuilder
	{
		private bool buildConnectors;
		private bool buildExtractionBodies;
		private bool buildBarredAreas;
		private bool buildSnapPoints;
		private bool buildSymbols;

		protected string sourcePath = string.Empty;
		protected IntPtr sourceDocument = IntPtr.Zero;
		protected string targetFamily = string.Empty;
		protected string targetSymbol = string.Empty;

		public bool BuildConnectors
		{
			get { return buildConnectors; }
			set { buildConnectors = value; }
		}

		public bool BuildExtractionBodies
		{
			get { return buildExtractionBodies; }
			set { buildExtractionBodies = value; }
		}

		public bool BuildBarredAreas
		{
			get { return buildBarredAreas; }
			set { buildBarredAreas = value; }
		}

		public bool BuildSnapPoints
		{
			get { return buildSnapPoints; }
			set { buildSnapPoints = value; }
		}

		public bool BuildSymbols
		{
			get { return buildSymbols; }
			set { buildSymbols = value; }
		}

		public StaticRootFamilyDocumentBuilder(UIApplication _application)
			: base(_application)
		{
			buildConnectors = true;
			buildExtractionBodies = true;
			buildBarredAreas = true;
			buildSnapPoints = true;
			buildSymbols = true;
		}
	}
}
