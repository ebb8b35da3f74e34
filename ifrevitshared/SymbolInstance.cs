/*
 * Holds the data for placing one symbol instance: its names, an identifier, a placement transform,
 * the detail levels it appears at, the family parameter tied to it and a list of forms. It has no
 * behaviour of its own; callers fill and read the properties.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Rentadex.BelriTia.Revit
{
    public class SymbolInstance
    {
        private string FInstanceName;
        private string FSymbolName;
        private string FMIdent;
        private string FFamilyParameterName;

        private Transform FPosition;
        private IList<string> FLODs;
        private FamilyParameter FFamilyParameter;
        private IList<GenericForm> FBarredAreas;

        /// <summary>
        /// Position starts as the identity and both lists start empty. The setters accept any
        /// value, including null, so these starting values are not guaranteed to last.
        /// </summary>
        public SymbolInstance()
        {
            FInstanceName = string.Empty;
            FSymbolName = string.Empty;
            FMIdent = string.Empty;
            FFamilyParameterName = string.Empty;
            FLODs = new List<string>();
            FPosition = Transform.Identity;
            FFamilyParameter = null;
            FBarredAreas = new List<GenericForm>();
        }

        public string InstanceName
        {
            get { return FInstanceName; }
            set { FInstanceName = value; }
        }

        public string SymbolName
        {
            get { return FSymbolName; }
            set { FSymbolName = value; }
        }

        public string MIdent
        {
            get { return FMIdent; }
            set { FMIdent = value; }
        }

        /// <summary>
        /// FamilyParameterName and FamilyParameter are set independently, and nothing here keeps
        /// the name matched to the parameter object.
        /// </summary>
        public string FamilyParameterName
        {
            get { return FFamilyParameterName; }
            set { FFamilyParameterName = value; }
        }

        public Transform Position
        {
            get { return FPosition; }
            set { FPosition = value; }
        }

        public IList<string> LODs
        {
            get { return FLODs; }
            set { FLODs = value; }
        }

        public FamilyParameter FamilyParameter
        {
            get { return FFamilyParameter; }
            set { FFamilyParameter = value; }
        }

        public IList<GenericForm> BarredAreas
        {
            get { return FBarredAreas; }
            set { FBarredAreas = value; }
        }
    }
}
