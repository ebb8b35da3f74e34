/*
 * Exposes one corner coordinate of a bounding box as a read-only attribute of double type that has
 * no sub-attributes. The attribute's name picks which of the six coordinates in Names it stands
 * for. Subclasses supply the box and read the coordinate through GetBoxValue. SetValue always
 * throws, and IsReadOnly always reports true.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
	public abstract class BoundingBoxParameterProxy : AttributeProxy
	{
        /// <summary>
        /// Must be one of Names for GetBoxValue to succeed. The name is checked only when a value
        /// is read, not in the constructor.
        /// </summary>
        protected string name;

		public BoundingBoxParameterProxy(ScriptingRootProxy _scriptingRoot, Autodesk.Revit.DB.Document _document, string _name) : base(_scriptingRoot, _document)
        {
            this.name = _name;
        }

        /// <summary>
        /// The names a bounding box attribute answers to: the box's minimum and maximum coordinates.
        /// </summary>
        public static readonly string[] Names = { "MinX", "MinY", "MinZ", "MaxX", "MaxY", "MaxZ" };

        public override string GetName()
        {
            return name;
        }

        public override IList<AttributeProxy> GetAttributes()
        {
            return new List<AttributeProxy>();
        }

        public override int GetAttributeType()
        {
            return ProxyUtils.AttributeTypeOf(StorageType.Double);
        }

        public override int GetAttributeClass()
        {
            return ProxyUtils.AttributeClassOf(true);
        }

        public override int SetValue(object value)
        {
            throw new Exception("Cannot change ReadOnly parameter");
        }

        public override bool IsReadOnly()
        {
            return true;
        }

        /// <summary>
        /// The named coordinate of the box in internal units, null without a box.
        /// </summary>
        protected object GetBoxValue(BoundingBoxXYZ box)
        {
            // The position in Names encodes the coordinate. Indices 0 to 2 are on Min and 3 to 5
            // are on Max, and index % 3 picks X, Y or Z. For example, "MaxY" has index 4, so it
            // reads Max (4 ≥ 3) and Y (4 % 3 = 1).
            int index = Array.IndexOf(Names, name);
            // An unknown name throws before the null check, so a bad name fails even when there is
            // no box.
            if (index < 0) throw new ArgumentException("Unknown bounding box attribute " + name);
            if (box == null) return null;
            XYZ point = index < 3 ? box.Min : box.Max;
            return index % 3 == 0 ? point.X : index % 3 == 1 ? point.Y : point.Z;
        }
	}
}
