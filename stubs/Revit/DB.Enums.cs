// Stands in for Revit's API (Autodesk.Revit.DB and its Plumbing, Mechanical, Electrical namespaces): the plain
// enums, written from the add-in's calls (members it names, and the names its catalog conversions parse).
// Held here: BuiltInParameter, BuiltInParameterGroup, BuiltInCategory, PartType, StorageType, FlowDirectionType,
// UnitSystem and the MEP enums (enums that belong to another stand-in file's types live beside them).
namespace Autodesk.Revit.DB
{
    /// <summary>Members the add-in names, and those its options file names (connector and material parameters).</summary>
    public enum BuiltInParameter
    {
        INVALID = -1,
        ALL_MODEL_DESCRIPTION = -1002002, ALL_MODEL_MANUFACTURER, ALL_MODEL_MARK, ALL_MODEL_MODEL, ALL_MODEL_TYPE_COMMENTS,
        ALL_MODEL_URL, ELEMENT_IS_CUTTING, FAMILY_BASE_LEVEL_OFFSET_PARAM, FAMILY_TOP_LEVEL_OFFSET_PARAM, FAMILY_CONTENT_PART_TYPE,
        FAMILY_WORK_PLANE_BASED, IS_VISIBLE_PARAM, MATERIAL_ID_PARAM, PHY_MATERIAL_PARAM_STRUCTURAL_DENSITY,
        PHY_MATERIAL_PARAM_YOUNG_MOD1, PHY_MATERIAL_PARAM_THERMAL_CONDUCTIVITY, PHY_MATERIAL_PARAM_SPECIFIC_HEAT,
        CONNECTOR_DIAMETER, CONNECTOR_WIDTH, CONNECTOR_HEIGHT, RBS_PIPE_DIAMETER_PARAM, RBS_PIPE_FLOW_DIRECTION_PARAM,
        RBS_PIPE_CONNECTOR_SYSTEM_CLASSIFICATION_PARAM, RBS_DUCT_CONNECTOR_SYSTEM_CLASSIFICATION_PARAM, RBS_ELEC_CIRCUIT_TYPE,
        RBS_ELEC_VOLTAGE,
    }

    public enum BuiltInParameterGroup
    {
        INVALID = -1,
        PG_CONSTRAINTS = -5000000, PG_CONSTRUCTION, PG_DATA, PG_ELECTRICAL, PG_ELECTRICAL_ENGINEERING, PG_ELECTRICAL_LOADS,
        PG_ELECTRICAL_LIGHTING, PG_ENERGY_ANALYSIS, PG_FIRE_PROTECTION, PG_GENERAL, PG_GEOMETRY, PG_GRAPHICS, PG_IDENTITY_DATA,
        PG_IFC, PG_MATERIALS, PG_MECHANICAL, PG_MECHANICAL_AIRFLOW, PG_MECHANICAL_LOADS, PG_PHASING, PG_PLUMBING,
        PG_STRUCTURAL, PG_STRUCTURAL_ANALYSIS, PG_TEXT, PG_TITLE, PG_VISIBILITY, PG_ADSK_MODEL_PROPERTIES,
    }

    public enum BuiltInCategory { OST_GenericModel = -2000151, OST_Materials = -2000700 }

    /// <summary>Family part types (FAMILY_CONTENT_PART_TYPE holds the integer value).</summary>
    public enum PartType
    {
        Undefined = 0, Normal, DuctMounted, JunctionBox, AttachesTo, BreaksInto, Elbow, Tee, Transition, Cross, Cap,
        TapPerpendicular, TapAdjustable, Offset, Union, PanelBoard, Transformer, SwitchBoard, OtherPanel, EquipmentSwitch,
        Switch, Damper, InlineSensor, Sensor, SpudPerpendicular, SpudAdjustable, Wye, LateralTee, LateralCross, Pants, MultiPort,
    }

    public enum StorageType { None, Integer, Double, String, ElementId }
    public enum FlowDirectionType { Bidirectional, In, Out }
    public enum UnitSystem { Metric, Imperial }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public enum PipeSystemType
    {
        UndefinedSystemType, SupplyHydronic, ReturnHydronic, Sanitary, Vent, DomesticHotWater, DomesticColdWater, OtherPipe,
        FireProtectWet, FireProtectDry, FireProtectPreaction, FireProtectOther, Fitting, Global,
    }
    public enum PipeFlowConfigurationType { Calculated, Preset, System }
    public enum PipeLossMethodType { NotDefined, Coefficient, Table }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public enum DuctSystemType { UndefinedSystemType, SupplyAir, ReturnAir, ExhaustAir, OtherAir, Fitting, Global }
    public enum DuctFlowConfigurationType { Calculated, Preset, System }
    public enum DuctLossMethodType { NotDefined, Coefficient, SpecificLoss }
    public enum DuctShape { Round, Rectangular, Oval }
}

namespace Autodesk.Revit.DB.Electrical
{
    public enum ElectricalSystemType
    {
        UndefinedSystemType, Data, PowerCircuit, PowerBalanced, PowerUnBalanced, Telephone, Security, FireAlarm, NurseCall,
        Controls, Communication,
    }
    public enum PowerFactorStateType { LagPF, LeadPF }
}
