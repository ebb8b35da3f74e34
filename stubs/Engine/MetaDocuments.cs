// Stands in for the catalog engine's meta documents (mDocumentC and its 2D/3D/assembly/part kinds,
// metaTreePtrT nodes, the reader), its class keys (MetaClassKeys) and its string marshalling.
// A meta document is an XML file:
//   <MetaDocument class="Drawing2D">              the root node; its class key is the class attribute
//     <Option key="LOD" value="1"/>               creation options of the document (GetMetaOption)
//     <Node class="Line2D" X1="0" Y1="0">         a child node: attributes other than class are values,
//       <Value name="LAYER" value="Outline"/>     so are Value elements (name, value)
//       <Node class="..."> ... </Node>            children, in document order
//     </Node>
//   </MetaDocument>
// ExecuteNode calls the MetaComExecutor registered for the node's class key (CreateMetaComAdapter);
// a node with no executor has its children executed instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using Rentadex.BelriTia.Revit;

namespace BelriTiaEngine
{
	internal sealed class MetaNode
	{
		public string ClassKey;
		public Dictionary<string, string> Values = new Dictionary<string, string>();
		public List<MetaNode> Children = new List<MetaNode>();
		public unsafe void* Ptr;
	}

	internal sealed class MetaDocument
	{
		public Dictionary<string, string> Options = new Dictionary<string, string>();
		public List<MetaNode> Nodes = new List<MetaNode>();
		public MetaNode Root;
	}

	internal sealed class MetaComRegistration
	{
		public string ClassKey;
		public MetaComExecutor Executor;
	}
}

internal unsafe partial class Module1
{
	private static readonly Dictionary<string, MetaComExecutor> executors = new Dictionary<string, MetaComExecutor>();

	internal static mDocumentC* LoadMetaDocument(string path)
	{
		XmlDocument xml = new XmlDocument();
		xml.Load(path);
		XmlElement e = xml.DocumentElement;
		if (e.Name != "MetaDocument") throw new InvalidDataException(path + ": root element must be MetaDocument");
		BelriTiaEngine.MetaDocument doc = new BelriTiaEngine.MetaDocument();
		foreach (XmlElement o in e.SelectNodes("Option")) doc.Options[o.GetAttribute("key")] = o.GetAttribute("value");
		doc.Root = ReadNode(e, doc);
		return (mDocumentC*)AllocSlot(doc);
	}

	private static BelriTiaEngine.MetaNode ReadNode(XmlElement e, BelriTiaEngine.MetaDocument doc)
	{
		BelriTiaEngine.MetaNode n = new BelriTiaEngine.MetaNode { ClassKey = e.GetAttribute("class") };
		foreach (XmlAttribute a in e.Attributes) if (a.Name != "class") n.Values[a.Name] = a.Value;
		foreach (XmlElement v in e.SelectNodes("Value")) n.Values[v.GetAttribute("name")] = v.GetAttribute("value");
		foreach (XmlElement c in e.SelectNodes("Node")) n.Children.Add(ReadNode(c, doc));
		n.Ptr = AllocSlot(n);
		doc.Nodes.Add(n);
		return n;
	}

	internal static void ReleaseMetaDocument(mDocumentC* doc)
	{
		foreach (BelriTiaEngine.MetaNode n in SlotTarget<BelriTiaEngine.MetaDocument>(doc).Nodes) FreeSlot(n.Ptr);
		FreeSlot(doc);
	}

	internal static string GetMetaOption(mDocumentC* doc, string key)
	{
		return SlotTarget<BelriTiaEngine.MetaDocument>(doc).Options.TryGetValue(key, out string v) ? v : null;
	}

	internal static metaTreePtrT* GetMetaRoot(mDocumentC* doc) => (metaTreePtrT*)SlotTarget<BelriTiaEngine.MetaDocument>(doc).Root.Ptr;

	private static BelriTiaEngine.MetaNode Node(metaTreePtrT* node) => SlotTarget<BelriTiaEngine.MetaNode>(node);

	internal static string GetClassKey(metaReaderC* r, metaTreePtrT* node) => Node(node).ClassKey;

	internal static string GetValue(metaReaderC* r, metaTreePtrT* node, string name)
	{
		return Node(node).Values.TryGetValue(name, out string v) ? v : null;
	}

	internal static int GetChildCount(metaReaderC* r, metaTreePtrT* node) => Node(node).Children.Count;

	internal static metaTreePtrT* GetChild(metaReaderC* r, metaTreePtrT* node, int index) => (metaTreePtrT*)Node(node).Children[index].Ptr;

	internal static void ExecuteNode(metaReaderC* r, metaTreePtrT* node, void* data)
	{
		MetaComExecutor executor;
		lock (executors) executors.TryGetValue(Node(node).ClassKey, out executor);
		if (executor != null) executor.Execute(r, node, data);
		else ExecuteChildren(r, node, data);
	}

	internal static void ExecuteChildren(metaReaderC* r, metaTreePtrT* node, void* data)
	{
		foreach (BelriTiaEngine.MetaNode c in Node(node).Children) ExecuteNode(r, (metaTreePtrT*)c.Ptr, data);
	}

	internal static MetaComAdapter* CreateMetaComAdapter(MetaComExecutor executor, string classKey)
	{
		lock (executors) executors[classKey] = executor;
		return (MetaComAdapter*)AllocSlot(new BelriTiaEngine.MetaComRegistration { ClassKey = classKey, Executor = executor });
	}

	internal static void ReleaseMetaComAdapter(MetaComAdapter* a)
	{
		BelriTiaEngine.MetaComRegistration reg = SlotTarget<BelriTiaEngine.MetaComRegistration>(a);
		lock (executors)
		{
			if (executors.TryGetValue(reg.ClassKey, out MetaComExecutor e) && e == reg.Executor) executors.Remove(reg.ClassKey);
		}
		FreeSlot(a);
	}
}

/// <summary>The engine's class keys, as static native strings.</summary>
public static unsafe class MetaClassKeys
{
	private static readonly Dictionary<string, IntPtr> keys = new Dictionary<string, IntPtr>();

	private static char* Key(string name)
	{
		lock (keys)
		{
			if (!keys.TryGetValue(name, out IntPtr p)) keys[name] = p = Marshal.StringToHGlobalUni(name);
			return (char*)p;
		}
	}

	public static char* Drawing2DKey() => Key("Drawing2D");
	public static char* Figure2DKey() => Key("Figure2D");
	public static char* Line2DKey() => Key("Line2D");
	public static char* Circle2DKey() => Key("Circle2D");
	public static char* Arc2DKey() => Key("Arc2D");
	public static char* Ellipse2DKey() => Key("Ellipse2D");
	public static char* EllipseArc2DKey() => Key("EllipseArc2D");
	public static char* IntCrv2DKey() => Key("IntCrv2D");
	public static char* AssemblyKey() => Key("Assembly");
	public static char* PartKey() => Key("Part");
}

public static unsafe class RevitMarshalUtils
{
	/// <summary>Converts a zero-terminated native UTF-16 string; null stays null.</summary>
	public static string ComStringToString(char* s) => s == null ? null : new string(s);
}
