using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace Rentadex.BelriTia.Revit
{
    /// <summary>
    /// Provides all functions required to apply a material to a solid face
    /// of a Revit element.
    /// </summary>
    public class SurfaceMaterialApplicator
    {
        private Document document;

        private Autodesk.Revit.DB.Material material;

        /// <summary>
        /// Constructor initializes all of the key parameters
        /// required to properly execute the surface material
        /// applicator algorithm.
        /// </summary>
        /// <param name="document">Revit Document instance representing the Revit project</param>
        /// <param name="material">Revit Material instance representing the material to be applied to a face of a Revit element</param>
        public SurfaceMaterialApplicator(Document document, Autodesk.Revit.DB.Material material)
        {
            this.document = document;
            this.material = material;
        }

        /// <summary>
        /// Gets or sets the Revit Document instance representing the target Revit project.
        /// </summary>
        public Document TargetDocument
        {
            get { return this.document; }
            set { this.document = value; }
        }

        /// <summary>
        /// Gets or sets the Revit Material instance representing the material
        /// that is to be applied to the selected Revit element.
        /// </summary>
        public Autodesk.Revit.DB.Material TargetMaterial
        {
            get { return this.material; }
            set { this.material = value; }
        }

        /// <summary>
        /// Executes the surface material applicator algorithm to make all effort to
        /// select the appropriate source face and Revit element to be updated with the
        /// provided material setting.
        /// </summary>
        /// <param name="surfacePoint">Revit XYZ cartesian coordinates indicating the surface point</param>
        /// <param name="surfaceNormal">Revit XYZ normal vector indicating the surface normal</param>
        public void Execute(XYZ surfacePoint, XYZ surfaceNormal)
        {
            Reference reference = this.FindTargetElement(surfacePoint, surfaceNormal);

            if (null != reference)
            {
                Element element = this.document.GetElement(reference.ElementId);

                IList<XYZ> targetPoints = this.FindTargetPointsElement(element, surfacePoint, surfaceNormal);

                this.ApplyMaterialTargetPoints(element, targetPoints);
            }
        }

        /// <summary>
        /// Finds and returns the target Revit element reference for the provided surface point and normal vector.
        /// </summary>
        /// <param name="surfacePoint">Revit XYZ cartesian coordinates indicating the surface point</param>
        /// <param name="surfaceNormal">Revit XYZ normal vector indicating the surface normal</param>
        /// <returns>Revit Reference instance representing the reference to the target Revit element</returns>
        private Reference FindTargetElement(XYZ surfacePoint, XYZ surfaceNormal)
        {
            ReferenceIntersector intersector = new ReferenceIntersector(DocumentUtils.Get3DView(this.document));

            intersector.TargetType = FindReferenceTarget.Face;

            // Casts rays both along and against the normal because the picked point may lie on
            // either side of the face.
            ReferenceWithContext positive = intersector.FindNearest(surfacePoint, surfaceNormal);

            ReferenceWithContext negative = intersector.FindNearest(surfacePoint, -surfaceNormal);

            ReferenceWithContext reference = null;

            if (null != positive)
            {
                if (null != negative)
                {
                    // The closer hit wins; on a tie the negative direction is taken.
                    reference = positive.Proximity < negative.Proximity ? positive : negative;
                }
                else
                {
                    reference = positive;
                }
            }
            else if (null != negative)
            {
                reference = negative;
            }

            // Accepts only a face within 0.001 feet of the point, so a ray that hits some other
            // element further away paints nothing.
            if (null != reference && reference.Proximity < 0.001)
            {
                return reference.GetReference();
            }

            return null;
        }

        /// <summary>
        /// Finds and returns the target face surface points for the referenced Revit element and
        /// provided surface location.
        /// </summary>
        /// <param name="element">Revit Element instance representing the referenced Revit element</param>
        /// <param name="surfacePoint">Revit XYZ cartesian coordinates indicating the surface point</param>
        /// <param name="surfaceNormal">Revit XYZ normal vector indicating the surface normal</param>
        /// <returns>Revit ICollection&lt;XYZ&gt; instance representing the surface points for the target Revit element face</returns>
        private IList<XYZ> FindTargetPointsElement(Element element, XYZ surfacePoint, XYZ surfaceNormal)
        {
            {
                // The type checks use exact type equality, so subclasses fall through to the
                // single point case.
                if (element.GetType() == typeof(GeomCombination))
                {
                    GeomCombination combination = element as GeomCombination;

                    return this.FindTargetPointsGeometryCombination(combination, surfacePoint, surfaceNormal);
                }
            }
            {
                if (element.GetType() == typeof(Extrusion))
                {
                    Extrusion extrude = element as Extrusion;

                    return this.FindTargetPointsExtrusion(extrude, surfacePoint, surfaceNormal);
                }
            }
            {
                if (element.GetType() == typeof(Revolution))
                {
                    Revolution revolve = element as Revolution;

                    return this.FindTargetPointsRevolution(revolve, surfacePoint, surfaceNormal);
                }
            }
            {
                List<XYZ> points = new List<XYZ>();

                points.Add(surfacePoint);

                return points;
            }
        }

        /// <summary>
        /// Finds and returns the target face surface points for the referenced Revit geometry combination element
        /// and provided surface location.
        /// </summary>
        /// <param name="combination">Revit Element instance representing the referenced Revit element</param>
        /// <param name="surfacePoint">Revit XYZ cartesian coordinates indicating the surface point</param>
        /// <param name="surfaceNormal">Revit XYZ normal vector indicating the surface normal</param>
        /// <returns>Revit ICollection&lt;XYZ&gt; instance representing the surface points for the target Revit element face</returns>
        private IList<XYZ> FindTargetPointsGeometryCombination(GeomCombination combination, XYZ surfacePoint, XYZ surfaceNormal)
        {
            // A combination is handled by gathering target points from each member, so a painted
            // point reaches the matching face of every member.
            CombinableElementArray elements = combination.AllMembers;

            IList<XYZ> points = new List<XYZ>();

            foreach(CombinableElement element in elements)
            {
                IList<XYZ> targetPoints = this.FindTargetPointsElement(element, surfacePoint, surfaceNormal);

                foreach(XYZ targetPoint in targetPoints)
                {
                    points.Add(targetPoint);
                }
            }

            return points;
        }

        /// <summary>
        /// Finds and returns the target face surface points for the referenced Revit extrusion element and
        /// provided surface location.
        /// </summary>
        /// <param name="extrude">Revit Extrusion instance representing the referenced Revit extrusion element</param>
        /// <param name="surfacePoint">Revit XYZ cartesian coordinates indicating the surface point</param>
        /// <param name="surfaceNormal">Revit XYZ normal vector indicating the surface normal</param>
        /// <returns>Revit ICollection&lt;XYZ&gt; instance representing the surface points for the target Revit element face</returns>
        private IList<XYZ> FindTargetPointsExtrusion(Extrusion extrude, XYZ surfacePoint, XYZ surfaceNormal)
        {
            IList<XYZ> points = new List<XYZ>();

            points.Add(surfacePoint);

            Autodesk.Revit.DB.Reference reference = this.FindTargetElement(surfacePoint, surfaceNormal);

            // Looks the face up again from the point and normal rather than from the extrusion
            // passed in.
            Face face = this.document.GetElement(reference).GetGeometryObjectFromReference(reference) as Face;

            // A cyclic face such as a cylinder may be split into two faces; the point half a
            // period away in U lands on the other half so both get painted. With a period of 2π
            // and U of 0.3 the second point sits at U = 0.3 + π.
            if (face.get_IsCyclic(0))
            {
                IntersectionResult project = face.Project(surfacePoint);

                if (null != project)
                {
                    UV uvPoint = project.UVPoint;

                    double period = face.get_Period(0);

                    UV uvFlippedPoint = new UV(uvPoint.U + period * 0.5, uvPoint.V);

                    XYZ flippedPoint = face.Evaluate(uvFlippedPoint);

                    points.Add(flippedPoint);
                }
            }

            return points;
        }

        /// <summary>
        /// Finds and returns the target face surface points for the referenced Revit revolve element and
        /// provided surface location.
        /// </summary>
        /// <param name="revolve">Revit Revolution instance representing the referenced Revit revolve element</param>
        /// <param name="surfacePoint">Revit XYZ cartesian coordinates indicating the surface point</param>
        /// <param name="surfaceNormal">Revit XYZ normal vector indicating the surface normal</param>
        /// <returns>Revit ICollection&lt;XYZ&gt; instance representing the surface points for the target Revit element face</returns>
        private IList<XYZ> FindTargetPointsRevolution(Revolution revolve, XYZ surfacePoint, XYZ surfaceNormal)
        {
            IList<XYZ> points = new List<XYZ>();
            
            points.Add(surfacePoint);
            
            // Only a full turn, within 0.001 radians of 2π, is mirrored across the axis, since a
            // partial revolve may have no geometry on the opposite side.
            double angle = Math.Abs(revolve.EndAngle - revolve.StartAngle);
            
            if (Math.Abs(angle - (2.0 * Math.PI)) < 0.001)
            {
                Curve segment = (revolve.Axis as CurveElement).GeometryCurve;
            
                XYZ p0 = segment.GetEndPoint(0);
            
                XYZ vs = segment.GetEndPoint(1).Subtract(p0).Normalize();
            
                XYZ vi = surfacePoint.Subtract(p0);
            
                // pi is the foot of the perpendicular from the point to the axis line. For an axis
                // along Z through the origin and a point at (2,0,5), pi is (0,0,5) and the
                // mirrored point is (-2,0,5).
                XYZ pi = p0.Add(vi.DotProduct(vs) * vs);
            
                XYZ flipped = pi.Add(pi.Subtract(surfacePoint));
            
                points.Add(flipped);
            }

            return points;
        }

        /// <summary>
        /// Finds and returns the target face surface points for the referenced Revit element, not
        /// otherwise captured by special case algorithms, and provided surface location.
        /// </summary>
        /// <param name="element">Revit Element instance representing the referenced Revit element</param>
        /// <param name="surfacePoint">Revit XYZ cartesian coordinates indicating the surface point</param>
        /// <param name="surfaceNormal">Revit XYZ normal vector indicating the surface normal</param>
        /// <returns>Revit ICollection&lt;XYZ&gt; instance representing the surface points for the target Revit element face</returns>
        private IList<XYZ> FindTargetPointsOther(Element element, XYZ surfacePoint, XYZ surfaceNormal)
        {
            IList<XYZ> points = new List<XYZ>();
            
            points.Add(surfacePoint);
            
            return points;
        }

        /// <summary>
        /// Finds and applies the referenced material to the referenced Revit element face solid for
        /// all provided target face points.
        /// </summary>
        /// <param name="element">Revit Element instance representing the referenced Revit element</param>
        /// <param name="targetPoints">Revit ICollection&lt;XYZ&gt; representing for target face surface points to be updated</param> 
        private void ApplyMaterialTargetPoints(Element element, IList<XYZ> targetPoints)
        {
            Options options = new Options();

            // References are needed so the faces returned can be painted.
            options.ComputeReferences = true;

            foreach (GeometryObject geometryObject in element.get_Geometry(options))
            {
                Solid solid = geometryObject as Solid;

                if (null == solid) continue;

                foreach(XYZ targetPoint in targetPoints)
                {
                    this.ApplyMaterialSolidTargetPoint(element, solid, targetPoint);
                }
            }
        }

        /// <summary>
        /// Finds and applies the referenced material to the referenced Revit element face for
        /// all provided solids and target face points.
        /// </summary>
        /// <param name="element">Revit Element instance representing the referenced Revit element</param>
        /// <param name="solid">Revit Solid instance representing the referenced Revit geometry solid</param>
        /// <param name="surfacePoint">Revit XYZ cartesian coordinates indicating the surface point</param>
        private void ApplyMaterialSolidTargetPoint(Element element, Solid solid, XYZ surfacePoint)
        {
            foreach(Face face in solid.Faces)
            {
                if (null == face) continue;

                this.ApplyMaterialFaceTargetPoint(element, solid, face, surfacePoint);
            }
        }

        /// <summary>
        /// Finds and applies the referenced material to the referenced Revit element geometry face for
        /// all provided solid, face and target face points.
        /// </summary>
        /// <param name="element">Revit Element instance representing the referenced Revit element</param>
        /// <param name="solid">Revit Solid instance representing the referenced Revit geometry solid</param>
        /// <param name="face">Revit Face instance representing the referenced Revit element geometry face</param>
        /// <param name="surfacePoint">Revit XYZ cartesian coordinates indicating the projected surface point</param>
        private void ApplyMaterialFaceTargetPoint(Element element, Solid solid, Face face, XYZ surfacePoint)
        {
            IntersectionResult project = face.Project(surfacePoint);

            // A face takes the material only when the point projects onto it within 0.001 feet, so
            // every face of every solid that touches a target point is painted.
            if (project != null && project.Distance < 0.001)
            {
                MaterialUtils.SetMaterial(this.document, element, face, this.material);
            }
        }
    }
}
