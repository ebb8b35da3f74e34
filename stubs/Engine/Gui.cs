// Stands in for the engine's GUI adapter (the ribbon definition in BelriTiaRibbon.xml beside
// ifrevitshared.dll and the commands bound to its slots), its native commands (cadCommandC, carrying
// named arguments), the licence check (always refuses) and the progress adapter (written to the console).
// BelriTiaRibbon.xml:
//   <Ribbon>
//     <Panel name="BelriTia">
//       <Button name="Place" text="Place" slot="3" command="PlaceDocumentCommand" available="true">
//         <Argument name="Path" value="SamplePart.rfa"/>
//       </Button>
//   command: the Type.Name of a Command registered by RegisterCommand; available="false" greys the slot out.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Rentadex.BelriTia.Revit;

namespace BelriTiaEngine
{
	internal sealed class GuiSlot
	{
		public string Command;
		public bool Available;
		public Dictionary<string, string> Arguments = new Dictionary<string, string>();
	}

	internal sealed class ProgressState : IDisposable
	{
		public bool Interactive;
		public double Min, Max = 100.0;

		public void Write(string text)
		{
			if (Interactive) Console.WriteLine("Progress: " + text);
		}

		public void Dispose() => Write("closed");
	}
}

internal unsafe partial class Module1
{
	private static readonly List<Command> commands = new List<Command>();

	internal static void RegisterCommand(Command prototype)
	{
		lock (commands) commands.Add(prototype);
	}

	internal static void UnregisterCommands()
	{
		lock (commands) commands.Clear();
	}

	private static Command FindCommand(string className)
	{
		lock (commands) return commands.Find(c => c.GetType().Name == className);
	}

	internal static GuiAdapter* CreateGuiAdapter(GuiManager manager)
	{
		var slots = new Dictionary<int, BelriTiaEngine.GuiSlot>();
		XmlDocument xml = new XmlDocument();
		xml.Load(EngineFile("BelriTiaRibbon.xml"));
		foreach (XmlElement p in xml.DocumentElement.SelectNodes("Panel"))
		{
			string panel = p.GetAttribute("name");
			manager.CreateRibbonPanel(panel);
			foreach (XmlElement b in p.SelectNodes("Button"))
			{
				int slot = int.Parse(b.GetAttribute("slot"), CultureInfo.InvariantCulture);
				var s = new BelriTiaEngine.GuiSlot { Command = b.GetAttribute("command"), Available = b.GetAttribute("available") != "false" };
				foreach (XmlElement a in b.SelectNodes("Argument")) s.Arguments[a.GetAttribute("name")] = a.GetAttribute("value");
				slots.Add(slot, s);
				manager.CreateRibbonButton(panel, b.GetAttribute("name"), b.GetAttribute("text"), slot);
			}
		}
		return (GuiAdapter*)AllocSlot(slots);
	}

	private static BelriTiaEngine.GuiSlot FindSlot(GuiAdapter* a, int slot)
	{
		return SlotTarget<Dictionary<int, BelriTiaEngine.GuiSlot>>(a).TryGetValue(slot, out var s) ? s : null;
	}

	/// <summary>A slot can run when the ribbon makes it available and its command is registered.</summary>
	internal static bool GuiAdapterCanExecute(GuiAdapter* a, int slot)
	{
		BelriTiaEngine.GuiSlot s = FindSlot(a, slot);
		return s != null && s.Available && FindCommand(s.Command) != null;
	}

	internal static void GuiAdapterExecute(GuiAdapter* a, int slot)
	{
		BelriTiaEngine.GuiSlot s = FindSlot(a, slot) ?? throw new InvalidOperationException("No command in slot " + slot);
		Command prototype = FindCommand(s.Command) ?? throw new InvalidOperationException("Command not registered: " + s.Command);
		var command = (PSolCadProxies.cadCommandC*)AllocSlot(new Dictionary<string, string>(s.Arguments));
		try
		{
			Command c = prototype.Clone();
			c.BindCommand(command);
			c.Execute();
		}
		finally
		{
			FreeSlot(command);
		}
	}

	internal static void ReleaseGuiAdapter(GuiAdapter* a) => FreeSlot(a);

	internal static string GetCommandArgument(PSolCadProxies.cadCommandC* command, string name)
	{
		return SlotTarget<Dictionary<string, string>>(command).TryGetValue(name, out string v) ? v : null;
	}

	/// <summary>The master licence check: this stand-in holds no licence, so it always refuses.</summary>
	internal static bool CheckMasterLicense() => false;

	internal static ProgressAdapter* CreateProgressAdapter(bool interactive)
	{
		return (ProgressAdapter*)AllocSlot(new BelriTiaEngine.ProgressState { Interactive = interactive });
	}

	internal static void ProgressSetMessage(ProgressAdapter* a, string text) => SlotTarget<BelriTiaEngine.ProgressState>(a).Write(text);

	internal static void ProgressSetRange(ProgressAdapter* a, double min, double max)
	{
		BelriTiaEngine.ProgressState p = SlotTarget<BelriTiaEngine.ProgressState>(a);
		p.Min = min;
		p.Max = max;
		p.Write(string.Format(CultureInfo.InvariantCulture, "range {0} to {1}", min, max));
	}

	internal static void ProgressSetPosition(ProgressAdapter* a, double pos)
	{
		BelriTiaEngine.ProgressState p = SlotTarget<BelriTiaEngine.ProgressState>(a);
		double percent = p.Max > p.Min ? (pos - p.Min) * 100.0 / (p.Max - p.Min) : 100.0;
		p.Write(string.Format(CultureInfo.InvariantCulture, "{0} of {1} to {2} ({3:0}%)", pos, p.Min, p.Max, percent));
	}
}
