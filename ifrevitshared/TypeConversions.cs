/*
 * Conversions that turn a value given as text into the text form of a target type, each class
 * reporting its fixed SourceType and TargetType. Most string sources target a Revit enum: they
 * remove spaces and look up the member name ignoring case. Numbers and booleans are parsed and
 * written back in a fixed form. Designation and function sources are parsed as the project's own
 * enums, case-sensitively and without removing spaces, and then mapped by a switch. Apart from the
 * flow-direction string conversion, which answers an empty string, bad or null input surfaces as
 * the exception the parsing step throws.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Globalization;

#pragma warning disable 1591

namespace Rentadex.BelriTia.Revit
{
	/// <summary>
	/// Passes the text through unchanged; null stays null.
	/// </summary>
	public class TypeConversionStringToString : TypeConversion
	{
		public virtual global::System.Type SourceType
		{
			get
			{
				return typeof(string);
			}
		}

		public virtual global::System.Type TargetType
		{
			get
			{
				return typeof(string);
			}
		}

		public virtual string Convert(string sourceValue)
		{
			return sourceValue;
		}
	}

	public class TypeConversionStringToBoolean : TypeConversion
	{
		public virtual global::System.Type SourceType
		{
			get
			{
				return typeof(string);
			}
		}

		public virtual global::System.Type TargetType
		{
			get
			{
				return typeof(bool);
			}
		}

		public virtual string Convert(string sourceValue)
		{
			// Spaces are removed and the case is folded first, so "Checked (1)" matches the first
			// form and "TRUE" goes on to bool.Parse. The result is always "True" or "False", and
			// any other text throws FormatException.
			string operand = sourceValue.Replace(" ", "").ToLowerInvariant();
			if (operand == "checked(1)")
			{
				return true.ToString();
			}
			if (operand == "unchecked(0)")
			{
				return false.ToString();
			}
			return bool.Parse(operand).ToString();
		}
	}

	public class TypeConversionStringToInt32 : TypeConversion
	{
		public virtual global::System.Type SourceType
		{
			get
			{
				return typeof(string);
			}
		}

		public virtual global::System.Type TargetType
		{
			get
			{
				return typeof(int);
			}
		}

		public virtual string Convert(string sourceValue)
		{
			// Parses with the default integer style in the invariant culture, which allows
			// surrounding whitespace and a sign but not group separators. So " +42 " becomes "42",
			// "1,000" throws, and values outside the Int32 range throw OverflowException.
			return int.Parse(sourceValue, global::System.Globalization.CultureInfo.InvariantCulture).ToString(global::System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public class TypeConversionStringToDouble : TypeConversion
	{
		public virtual global::System.Type SourceType
		{
			get
			{
				return typeof(string);
			}
		}

		public virtual global::System.Type TargetType
		{
			get
			{
				return typeof(double);
			}
		}

		public virtual string Convert(string sourceValue)
		{
			// Invariant parse and print use a dot as the decimal separator, so "2.50" becomes
			// "2.5" and "1e3" becomes "1000".
			return double.Parse(sourceValue, global::System.Globalization.CultureInfo.InvariantCulture).ToString(global::System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public class TypeConversionStringToFlowDirectionType : TypeConversion
	{
		public virtual global::System.Type SourceType
		{
			get
			{
				return typeof(string);
			}
		}

		public virtual global::System.Type TargetType
		{
			get
			{
				return typeof(global::Autodesk.Revit.DB.FlowDirectionType);
			}
		}

		public virtual string Convert(string sourceValue)
		{
			// Any failure, from null input or from an unknown name alike, is caught and answered
			// with an empty string, unlike the other enum conversions here.
			try
			{
				string operand = sourceValue.Replace(" ", "");
				return global::System.Enum.Parse(TargetType, operand, true).ToString();
			}
			catch (global::System.Exception)
			{
				return string.Empty;
			}
		}
	}

	public class TypeConversionPipeConnectorFunctionToFlowDirectionType : TypeConversion
	{
		public virtual global::System.Type SourceType
		{
			get
			{
				return typeof(PipeConnectorFunction);
			}
		}

		public virtual global::System.Type TargetType
		{
			get
			{
				return typeof(global::Autodesk.Revit.DB.FlowDirectionType);
			}
		}

		public virtual string Convert(string sourceValue)
		{
			// Case-sensitive parse of the function name with no space removal; text that is not a
			// member throws ArgumentException before the switch is reached.
			PipeConnectorFunction pipeFunction = (PipeConnectorFunction)System.Enum.Parse(SourceType, sourceValue);
			switch (pipeFunction)
			{
			case PipeConnectorFunction.E:
				return global::Autodesk.Revit.DB.FlowDirectionType.In.ToString();
			case PipeConnectorFunction.A:
				return global::Autodesk.Revit.DB.FlowDirectionType.Out.ToString();
			// B has its own case but gives the same result as the default.
			case PipeConnectorFunction.B:
				return global::Autodesk.Revit.DB.FlowDirectionType.Bidirectional.ToString();
			// Any function other than E (input) or A (output) is treated as bidirectional.
			default:
				return global::Autodesk.Revit.DB.FlowDirectionType.Bidirectional.ToString();
			}
		}
	}

	public class TypeConversionStringToPipeSystemType : TypeConversion
	{
		public virtual global::System.Type SourceType
		{
			get
			{
				return typeof(string);
			}
		}

		public virtual global::System.Type TargetType
		{
			get
			{
				return typeof(global::Autodesk.Revit.DB.Plumbing.PipeSystemType);
			}
		}

		public virtual string Convert(string sourceValue)
		{
			// Removing spaces lets display-style names match members, so "Other Pipe" finds
			// OtherPipe. A numeric string also parses, returning the member name when the value is
			// defined and the digits otherwise.
			string operand = sourceValue.Replace(" ", "");
			return global::System.Enum.Parse(TargetType, operand, true).ToString();
		}
	}

	public class TypeConversionPipeConnectorDesignationToPipeSystemType : TypeConversion
	{
		public virtual global::System.Type SourceType
		{
			get
			{
				return typeof(PipeConnectorDesignation);
			}
		}

		public virtual global::System.Type TargetType
		{
			get
			{
				return typeof(global::Autodesk.Revit.DB.Plumbing.PipeSystemType);
			}
		}

		public virtual string Convert(string sourceValue)
		{
			// Parsed case-sensitively as a PipeConnectorDesignation name with no space removal;
			// unknown text throws ArgumentException.
			PipeConnectorDesignation designation = (PipeConnectorDesignation)System.Enum.Parse(SourceType, sourceValue);
			switch (designation)
			{
			// The System designation maps to Fitting, which takes the system of the connected pipe.
			case PipeConnectorDesignation.System:
				return global::Autodesk.Revit.DB.Plumbing.PipeSystemType.Fitting.ToString();
			case PipeConnectorDesignation.Supply:
				return global::Autodesk.Revit.DB.Plumbing.PipeSystemType.SupplyHydronic.ToString();
			case PipeConnectorDesignation.Return:
				return global::Autodesk.Revit.DB.Plumbing.PipeSystemType.ReturnHydronic.ToString();
			// Global and any designation without its own case map to OtherPipe.
			case PipeConnectorDesignation.Global:
			default:
				return global::Autodesk.Revit.DB.Plumbing.PipeSystemType.OtherPipe.ToString();
			}
		}
	}

	public class TypeConversionStringToPipeFlowConfigurationType : TypeConversion
	{
		public virtual global::System.Type SourceType
		{
			get
			{
				return typeof(string);
			}
		}

		public virtual global::System.Type TargetType
		{
			get
			{
				return typeof(global::Autodesk.Revit.DB.Plumbing.PipeFlowConfigurationType);
			}
		}

		public virtual string Convert(string sourceValue)
		{
			// Same pattern as the pipe system type: strip spaces, then look up the name ignoring
			// case. Unknown names throw ArgumentException rather than returning an empty string.
			string operand = sourceValue.Replace(" ", "");
			return global::System.Enum.Parse(TargetType, operand, true).ToString();
		}
	}

	public class TypeConversionStringToPipeLossMethodType : TypeConversion
	{
		public virtual global::System.Type SourceType
		{
			get
			{
				return typeof(string);
			}
		}

		public virtual global::System.Type TargetType
		{
			get
			{
				return typeof(global::Autodesk.Revit.DB.Plumbing.PipeLossMethodType);
			}
		}

		public virtual string Convert(string sourceValue)
		{
			// The returned text is the member's declared name, so "pipe loss" style input in any
			// case comes back in the enum's own spelling.
			string operand = sourceValue.Replace(" ", "");
			return global::System.Enum.Parse(TargetType, operand, true).ToString();
		}
	}

	public class TypeConversionStringToDuctSystemType : TypeConversion
	{
		public virtual global::System.Type SourceType
		{
			get
			{
				return typeof(string);
			}
		}

		public virtual global::System.Type TargetType
		{
			get
			{
				return typeof(global::Autodesk.Revit.DB.Mechanical.DuctSystemType);
			}
		}

		public virtual string Convert(string sourceValue)
		{
			// Because the lookup ignores case, "supply air" becomes "SupplyAir" once its space is
			// removed.
			string operand = sourceValue.Replace(" ", "");
			return global::System.Enum.Parse(TargetType, operand, true).ToString();
		}
	}

	public class TypeConversionStringToDuctFlowConfigurationType : TypeConversion
	{
		public virtual global::System.Type SourceType
		{
			get
			{
				return typeof(string);
			}
		}

		public virtual global::System.Type TargetType
		{
			get
			{
				return typeof(global::Autodesk.Revit.DB.Mechanical.DuctFlowConfigurationType);
			}
		}

		public virtual string Convert(string sourceValue)
		{
			string operand = sourceValue.Replace(" ", "");
			return global::System.Enum.Parse(TargetType, operand, true).ToString();
		}
	}

	public class TypeConversionStringToDuctLossMethodType : TypeConversion
	{
		public virtual global::System.Type SourceType
		{
			get
			{
				return typeof(string);
			}
		}

		public virtual global::System.Type TargetType
		{
			get
			{
				return typeof(global::Autodesk.Revit.DB.Mechanical.DuctLossMethodType);
			}
		}

		public virtual string Convert(string sourceValue)
		{
			string operand = sourceValue.Replace(" ", "");
			return global::System.Enum.Parse(TargetType, operand, true).ToString();
		}
	}

	public class TypeConversionStringToDuctShape : TypeConversion
	{
		public virtual global::System.Type SourceType
		{
			get
			{
				return typeof(string);
			}
		}

		public virtual global::System.Type TargetType
		{
			get
			{
				return typeof(global::Autodesk.Revit.DB.Mechanical.DuctShape);
			}
		}

		public virtual string Convert(string sourceValue)
		{
			// Only the space character is removed, so a tab or other whitespace inside the text
			// still makes the lookup fail.
			string operand = sourceValue.Replace(" ", "");
			return global::System.Enum.Parse(TargetType, operand, true).ToString();
		}
	}

	public class TypeConversionHvacConnectorDesignationToDuctSystemType : TypeConversion
	{
		public virtual global::System.Type SourceType
		{
			get
			{
				return typeof(HvacConnectorDesignation);
			}
		}

		public virtual global::System.Type TargetType
		{
			get
			{
				return typeof(global::Autodesk.Revit.DB.Mechanical.DuctSystemType);
			}
		}

		public virtual string Convert(string sourceValue)
		{
			// Parsed case-sensitively as an HvacConnectorDesignation name with no space removal;
			// unknown text throws ArgumentException.
			HvacConnectorDesignation designation = (HvacConnectorDesignation)System.Enum.Parse(SourceType, sourceValue);
			switch (designation)
			{
			// As with pipes, the System designation maps to Fitting.
			case HvacConnectorDesignation.System:
				return global::Autodesk.Revit.DB.Mechanical.DuctSystemType.Fitting.ToString();
			case HvacConnectorDesignation.Supply:
				return global::Autodesk.Revit.DB.Mechanical.DuctSystemType.SupplyAir.ToString();
			case HvacConnectorDesignation.Return:
				return global::Autodesk.Revit.DB.Mechanical.DuctSystemType.ReturnAir.ToString();
			// Exhaust has an air case here, while the pipe designation switch has no Exhaust case.
			case HvacConnectorDesignation.Exhaust:
				return global::Autodesk.Revit.DB.Mechanical.DuctSystemType.ExhaustAir.ToString();
			// Global and designations without their own air case map to OtherAir.
			default:
				return global::Autodesk.Revit.DB.Mechanical.DuctSystemType.OtherAir.ToString();
			}
		}
	}

	public class TypeConversionStringToElectricalSystemType : TypeConversion
	{
		public virtual global::System.Type SourceType
		{
			get
			{
				return typeof(string);
			}
		}

		public virtual global::System.Type TargetType
		{
			get
			{
				return typeof(global::Autodesk.Revit.DB.Electrical.ElectricalSystemType);
			}
		}

		public virtual string Convert(string sourceValue)
		{
			string operand = sourceValue.Replace(" ", "");
			// Hyphens are removed as well as spaces before the lookup, so "A - B" is looked up as
			// "AB".
			operand = operand.Replace("-", "");
			return global::System.Enum.Parse(TargetType, operand, true).ToString();
		}
	}

	public class TypeConversionStringToPowerFactorStateType : TypeConversion
	{
		public virtual global::System.Type SourceType
		{
			get
			{
				return typeof(string);
			}
		}

		public virtual global::System.Type TargetType
		{
			get
			{
				return typeof(global::Autodesk.Revit.DB.Electrical.PowerFactorStateType);
			}
		}

		public virtual string Convert(string sourceValue)
		{
			// Uses the same space removal and case-insensitive lookup; an empty or all-space
			// string throws ArgumentException because no name is left to match.
			string operand = sourceValue.Replace(" ", "");
			return global::System.Enum.Parse(TargetType, operand, true).ToString();
		}
	}
}
