using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;
using View = Autodesk.Revit.DB.View;
using XYZ = Autodesk.Revit.DB.XYZ;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>A connector type descriptor.</summary>
    public class ConnectorTypeDesc
    {
        /// <summary>Constructor.</summary>
        /// <param name="_name">Initial name of the type.</param>
        public ConnectorTypeDesc(string _name)
        {
            // The type name may be null or empty, since the constructor does not check it.
            name_ = _name;
            // New types default to the "Revit" classification, while class and system type start
            // empty.
            classification_ = "Revit";
            class_ = string.Empty;
            systemType_ = string.Empty;
            // Starts as an empty, writable list, so callers can add parameter descriptors without
            // allocating one.
            parameters_ = new List<ConnectorParameterDesc>();
        }

        public string Name
        {
            get { return name_; }
            set { name_ = value; }
        }

        public string Classification
        {
            get { return classification_; }
            set { classification_ = value; }
        }

        public string Class
        {
            get { return class_; }
            set { class_ = value; }
        }

        public string SystemType
        {
            get { return systemType_; }
            set { systemType_ = value; }
        }

        public IList<ConnectorParameterDesc> Parameters
        {
            get { return parameters_; }
            // The setter replaces the list reference without copying it, so a list set here is
            // shared with the caller.
            set { parameters_ = value; }
        }

        private string name_;
        private string classification_;
        private string class_;
        private string systemType_;
        private IList<ConnectorParameterDesc> parameters_;
    }

    /// <summary>A model connector description.</summary>
    public class ConnectorDesc
    {
        /// <summary>Constructor.</summary>
        /// <param name="_name">Name.</param>
        /// <param name="_type">Type descriptor.</param>
        /// <param name="_instance">Name of the CAD instance.</param>
        /// <param name="_position">Position in CAD.</param>
        /// <param name="_inverted">Value indicating whether the connector is inverted.</param>
        public ConnectorDesc(string _name, ConnectorTypeDesc _type, string _instance, Transform _position, bool _inverted)
        {
            // Arguments are stored as given, without any null checks, so a connector may have no
            // type or position.
            name_ = _name;
            type_ = _type;
            instance_ = _instance;
            position_ = _position;
            inverted_ = _inverted;
            // Parameter values start empty and are filled later through the Parameters list.
            parameters_ = new List<ConnectorParameterValue>();
        }

        /// <summary>Gets a parameter value from the field given the name.</summary>
        /// <param name="name">Name.</param>
        /// <returns>A <see cref="ConnectorParameterValue"/>object.</returns>
        public ConnectorParameterValue GetParameter(string name)
        {
            // Linear search with an exact, case-sensitive ordinal comparison; with duplicate names
            // the first match wins.
            foreach (var p in parameters_)
                if (p.Name == name) return p;
            // Returns null when no parameter has the name, including when the list is empty.
            return null;
        }

        public string Name
        {
            get { return name_; }
            set { name_ = value; }
        }

        public ConnectorTypeDesc Type
        {
            get { return type_; }
            set { type_ = value; }
        }

        public string Instance
        {
            get { return instance_; }
            set { instance_ = value; }
        }

        public Transform Position
        {
            get { return position_; }
            set { position_ = value; }
        }

        public bool Inverted
        {
            get { return inverted_; }
            set { inverted_ = value; }
        }

        public IList<ConnectorParameterValue> Parameters
        {
            get { return parameters_; }
            set { parameters_ = value; }
        }

        private string name_;
        private ConnectorTypeDesc type_;
        private string instance_;
        private Transform position_;
        private bool inverted_;
        private IList<ConnectorParameterValue> parameters_;
    }

    /// <summary>Parameter descriptor.</summary>
    public class ConnectorParameterDesc
    {
        /// <summary>Constructor.</summary>
        /// <param name="_name">Initial name.</param>
        public ConnectorParameterDesc(string _name)
        {
            name_ = _name;
            // Both the system type and the variable type default to "System.String" and the
            // variable starts empty.
            systemType_ = "System.String";
            variable_ = string.Empty;
            variable_type_ = "System.String"; 
        }

        public string Name
        {
            get { return name_; }
            set { name_ = value; }
        }

        public string SystemType
        {
            get { return systemType_; }
            set { systemType_ = value; }
        }

        public string Variable
        {
            get { return variable_; }
            set { variable_ = value; }
        }

        public string VariableType
        {
            get { return variable_type_;}
            set { variable_type_ = value;}
        }

        private string name_;
        private string systemType_;
        private string variable_;
        private string variable_type_;
    }

    /// <summary>Parameter value.</summary>
    public class ConnectorParameterValue
    {
        /// <summary>Constructor.</summary>
        public ConnectorParameterValue()
        {
            // Every field starts as an empty string rather than null, so readers can compare
            // without null checks.
            name_ = string.Empty;
            type_ = string.Empty;
            value_ = string.Empty;
            units_ = string.Empty;
        }

        public string Name
        {
            get { return name_; }
            set { name_ = value; }
        }

        public string Type
        {
            get { return type_; }
            set { type_ = value; }
        }

        public string Value
        {
            get { return value_; }
            set { value_ = value; }
        }

        public string Units
        {
            get { return units_; }
            set { units_ = value; }
        }

        private string name_;
        private string type_;
        private string value_;
        private string units_;
    }

    /// <summary>Data access object to the CAD data attributes, the surface locator relies on and exposes.</summary>
    public class SurfaceAtPoint
    {
        /// <summary>Constructor.</summary>
        /// <param name="_document">Document that owns the element.</param>
        /// <param name="_reference">Reference to the discovered planar face.</param>
        public SurfaceAtPoint( Document _document, Reference _reference )
        {
            // Only the document and the reference are stored; the element and the face are looked
            // up again on each access.
            document = _document;
            reference = _reference;
        }

        /// <summary>Gets the reference to the surface.</summary>
        public Reference StableReference
        {
            get { return reference; }
        }

        /// <summary>Gets the element the surface belongs to.</summary>
        public Element GeometryElement
        {
            // Resolves the element from the reference's ElementId on every read, so the result
            // follows the document's current state.
            get { return document.GetElement(reference.ElementId); }
        }

        /// <summary>Gets the surface if found.</summary>
        public PlanarFace Surface
        {
            // Yields null when the referenced geometry is not a PlanarFace; this also throws if
            // GeometryElement resolved to null.
            get { return GeometryElement.GetGeometryObjectFromReference(reference) as PlanarFace; }
        }

        private Document document;
        private Reference reference;
    }

    /// <summary>Surface detector in 3-space given a point and a direction.</summary>
    public class SurfaceAtPointDetector
    {
        /// <summary>Constructor.</summary>
        /// <param name="_document">Document that owns the element.</param>
        /// <param name="_element">Owner to query. Can be <c>NULL</c> in which case all elements of the document will be used.</param>
        public SurfaceAtPointDetector(Document _document, Element _element)
        {
            // Defaults are a query at the origin looking along +Z, with a tolerance of 1.0e-4 in
            // Revit internal units.
            document = _document;
            target = _element;
            point = XYZ.Zero;
            normal = XYZ.BasisZ;
            epsilon = 1.0e-4;
        }
        
        /// <summary>Constructor that will query the entire Revit document.</summary>
        /// <param name="_document">Document that owns the element.</param>
        public SurfaceAtPointDetector(Document _document)
        {
            document = _document;
            // A null target means the query covers the whole document rather than one element.
            target = null;
            point = XYZ.Zero;
            normal = XYZ.BasisZ;
            epsilon = 1.0e-4;
        }

        /// <summary>Gets or sets the point position to query the surface at.</summary>
        public XYZ Point
        {
            get { return point; }
            set { point = value; }
        }

        /// <summary>Gets or sets the direction to search the surface in.</summary>
        public XYZ Normal
        {
            get { return normal; }
            set { normal = value; }
        }

        /// <summary>Gets or sets the clearance around the surface the point must be within.</summary>
        public double Epsilon
        {
            get { return epsilon; }
            set { epsilon = value; }
        }

        private Document document;
        private Element target;
        private XYZ point;
        private XYZ normal;
        private double epsilon;
    }
}
