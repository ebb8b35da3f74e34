using System;
using System.Collections.Generic;
using System.Linq;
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

		/// <summary>
		/// Gets or sets the path of the 3D meta document to build.
		/// </summary>
		public string SourcePath
		{
			get { return sourcePath; }
			set { sourcePath = value; }
		}

		/// <summary>
		/// Gets or sets the family name; empty takes the source's file name. It names the target file unless TargetFile is set.
		/// </summary>
		public string TargetFamily
		{
			get { return targetFamily; }
			set { targetFamily = value; }
		}

		/// <summary>
		/// Gets or sets the type created in the family (with BuildSymbols); empty takes the creation option Symbol.
		/// </summary>
		public string TargetSymbol
		{
			get { return targetSymbol; }
			set { targetSymbol = value; }
		}

		/// <summary>
		/// Loads the source, runs the steps, saves the family under the target path and returns it.
		/// </summary>
		public override unsafe Document Construct()
		{
			return BuildAndSave(sourcePath, ref sourceDocument);
		}

		protected override unsafe void CreateContentGeometryPlain(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
		{
			BuildContentPlain(context, pMetaDocument);
		}

		protected override unsafe void CreateContentGeometryHierarchical(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
		{
			BuildContentHierarchical(context, pMetaDocument);
		}

		protected override unsafe StaticDocumentContext CreateCreationContext(m3dDocumentC* pMetaDocument)
		{
			StaticDocumentContext context = NewContext(pMetaDocument);
			context.TargetFamily = targetFamily.Length > 0 ? targetFamily : System.IO.Path.GetFileNameWithoutExtension(sourcePath);
			context.TargetSymbol = targetSymbol.Length > 0 ? targetSymbol : Option(pMetaDocument, "Symbol", string.Empty);
			if (context.TargetFile.Length == 0)
			{
				context.TargetFile = context.TargetFamily + ".rfa";
			}
			return context;
		}

		/// <summary>
		/// The content is moved within the family by the creation option Position.
		/// </summary>
		protected override unsafe void CalculateContentPosition(StaticDocumentContext context, m3dDocumentC* pMetaDocument)
		{
			context.ContentTransform = OptionPosition(pMetaDocument);
			context.MemberTransform = context.ContentTransform;
		}

		/// <summary>
		/// With BuildSymbols, creates the family type of that name when it is missing.
		/// </summary>
		protected void CreateSymbol(StaticDocumentContext context, string symbolName)
		{
			FamilyManager manager = context.TargetDocument.FamilyManager;
			if (!buildSymbols || symbolName.Length == 0)
			{
				return;
			}
			Transaction transaction = StartTransaction("CreateSymbol", context.TargetDocument);
			foreach (FamilyType type in manager.Types)
			{
				if (type.Name == symbolName)
				{
					manager.CurrentType = type;
				}
			}
			if (manager.CurrentType == null || manager.CurrentType.Name != symbolName)
			{
				manager.NewType(symbolName);
			}
			transaction.Commit();
		}

		/// <summary>
		/// With BuildConnectors, a connector on a small host in the target for each CONNECTOR child of the document's root
		/// (values name, type, x..rz with the connector facing local Z). A type that ConnectorTypes describes gives the
		/// connector's class and parameters, each from the node's value of its catalog variable converted to its Revit type;
		/// the parameter of the descriptor's system type gives the connector's system type. Any other type is a pipe
		/// connector with the value diameter.
		/// </summary>
		protected unsafe IList<ConnectorDesc> CreateConnectors(StaticDocumentContext context, m3dDocumentC* pMetaDocument, string instanceName)
		{
			List<ConnectorDesc> connectors = new List<ConnectorDesc>();
			metaReaderC* reader = MetaReader.Reader;
			metaTreePtrT* root = Module1.GetMetaRoot((mDocumentC*)pMetaDocument);
			if (!buildConnectors)
			{
				return connectors;
			}
			for (int i = 0; i < Module1.GetChildCount(reader, root); ++i)
			{
				metaTreePtrT* node = Module1.GetChild(reader, root, i);
				if (Module1.GetClassKey(reader, node) != "CONNECTOR")
				{
					continue;
				}
				Transform position = context.ContentTransform.Multiply(NodePosition(reader, node));
				string typeName = Module1.GetValue(reader, node, "type") ?? string.Empty;
				ConnectorTypeDesc type = ConnectorTypes.GetConnectorType(typeName);
				ConnectorDesc desc = new ConnectorDesc(Module1.GetValue(reader, node, "name") ?? string.Empty, type ?? new ConnectorTypeDesc(typeName), instanceName, position, false);
				if (type == null)
				{
					desc.Parameters.Add(new ConnectorParameterValue { Name = "CONNECTOR_DIAMETER", Type = "System.Double", Value = Module1.GetValue(reader, node, "diameter") ?? "0", Units = "mm" });
				}
				else
				{
					foreach (ConnectorParameterDesc parameter in type.Parameters)
					{
						string value = Module1.GetValue(reader, node, parameter.Variable);
						if (value != null)
						{
							desc.Parameters.Add(new ConnectorParameterValue { Name = parameter.Name, Type = parameter.SystemType, Value = TypeConversionUtils.Convert(TypeOf(parameter.VariableType), TypeOf(parameter.SystemType), value) });
						}
					}
				}
				ConnectorParameterValue system = desc.Parameters.FirstOrDefault(p => p.Type == desc.Type.SystemType);
				Transaction transaction = StartTransaction("CreateConnector", context.TargetDocument);
				ConnectorElement connector = new ConnectorHostBuilder(context.TargetDocument) { Center = position.Origin, Direction = position.BasisZ, Alignment = position.BasisX, Class = desc.Type.Class, SystemType = system != null ? system.Value : string.Empty }.Construct();
				foreach (ConnectorParameterValue value in desc.Parameters)
				{
					SetConnectorParameter(connector.get_Parameter((BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), value.Name)), value);
				}
				transaction.Commit();
				connectors.Add(desc);
			}
			return connectors;
		}

		/// <summary>
		/// A system type is stored as its member's number, a length is given in millimetres and a voltage in volts.
		/// </summary>
		private static void SetConnectorParameter(Parameter parameter, ConnectorParameterValue value)
		{
			if (parameter.StorageType == StorageType.Integer)
			{
				parameter.Set((int)Enum.Parse(TypeOf(value.Type), value.Value));
			}
			else if (parameter.StorageType == StorageType.Double)
			{
				string units = parameter.Definition.GetDataType() == SpecTypeId.ElectricalPotential ? "V" : "mm";
				parameter.Set(RevitUnitUtils.ConvertToInternalUnits(units, double.Parse(value.Value, System.Globalization.CultureInfo.InvariantCulture)));
			}
			else
			{
				parameter.Set(value.Value);
			}
		}

		/// <summary>
		/// A type by its full name, from this library, the framework or Revit's API.
		/// </summary>
		private static Type TypeOf(string name)
		{
			return Type.GetType(name) ?? typeof(Element).Assembly.GetType(name, true);
		}
	}
}
