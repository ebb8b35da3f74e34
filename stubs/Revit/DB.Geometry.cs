// Stands in for Revit's API (Autodesk.Revit.DB): curves (Line, Arc, Ellipse, HermiteSpline), curve arrays,
// geometry objects, meshes, faces and solids, written from the add-in's calls. Plain: a face is a
// PlanarFace (polygon loops) or a RevolvedFace (a profile curve turned about an axis; a CylindricalFace
// is one made from a line parallel to the axis). For the other stand-in files (internal):
//   Solid.CreateExtrusion(CurveArrArray profile, XYZ direction, double start, double end): caps and sides
//     of the profile moved from start to end along direction (the sketch plane normal).
//   Solid.CreateRevolution(CurveArrArray profile, XYZ axisOrigin, XYZ axisDirection, double startAngle, double endAngle)
//   solid.Bind(ElementId owner): gives each face its Reference(owner, face); returns the solid.
//   new GeometryElement(IList<GeometryObject>), new GeometryInstance(GeometryElement symbol, Transform t),
//   SolidUtils.CreateTransformed(solid, t), Face.IntersectRay(XYZ origin, XYZ dir, out double t): nearest
//   hit origin + t*dir with t >= -1e-9 (dir need not be unit). ItemArray<T> is the base of the *Array classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class ItemArray<T> : IEnumerable<T>
    {
        internal readonly List<T> items = new List<T>();
        public int Size => items.Count;
        [System.Runtime.CompilerServices.IndexerName("ItemAt")]
        public T this[int index] { get => items[index]; set => items[index] = value; }
        public void Append(T item) => items.Add(item);
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
    public partial class CurveArray : ItemArray<Curve> { }
    public partial class CurveArrArray : ItemArray<CurveArray> { }
    public partial class FaceArray : ItemArray<Face> { }

    public abstract partial class GeometryObject
    {
        internal virtual GeometryObject Transformed(Transform t) => this;
        internal virtual IEnumerable<XYZ> Points() => Enumerable.Empty<XYZ>();
    }

    public partial class Options
    {
        public bool ComputeReferences { get; set; }
    }

    public partial class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        internal readonly List<GeometryObject> objects;
        internal GeometryElement(IList<GeometryObject> objects) { this.objects = objects.ToList(); }
        public IEnumerator<GeometryObject> GetEnumerator() => objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public GeometryElement GetTransformed(Transform t) => new GeometryElement(objects.Select(o => o.Transformed(t)).ToList());
        internal override GeometryObject Transformed(Transform t) => GetTransformed(t);
        internal override IEnumerable<XYZ> Points() => objects.SelectMany(o => o.Points());
    }

    public partial class GeometryInstance : GeometryObject
    {
        private readonly GeometryElement symbol;
        internal GeometryInstance(GeometryElement symbolGeometry, Transform t) { symbol = symbolGeometry; Transform = t; }
        public Transform Transform { get; }
        public GeometryElement GetInstanceGeometry() => symbol.GetTransformed(Transform);
        internal override GeometryObject Transformed(Transform t) => new GeometryInstance(symbol, t.Multiply(Transform));
        internal override IEnumerable<XYZ> Points() => GetInstanceGeometry().Points();
    }

    // ---- curves: a raw parameter runs from p0 to p1 (line: length from its start; arc/ellipse: angle) ----
    public abstract partial class Curve : GeometryObject
    {
        internal double p0, p1;
        internal bool bound = true;
        internal abstract XYZ At(double t);
        internal abstract Curve Map(Transform t);
        internal virtual double MaxRadius => 0;
        public double GetEndParameter(int index)
        {
            if (!bound) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The curve is unbound.");
            return index == 0 ? p0 : index == 1 ? p1 : throw new Autodesk.Revit.Exceptions.ArgumentException("The index must be 0 or 1.");
        }
        public XYZ GetEndPoint(int index) => At(GetEndParameter(index));
        public XYZ Evaluate(double parameter, bool normalized) => At(normalized ? ComputeRawParameter(parameter) : parameter);
        public double ComputeRawParameter(double normalized) => p0 + normalized * (p1 - p0);
        public Curve CreateTransformed(Transform transform) => Map(transform);
        public IList<XYZ> Tessellate() => Polyline(1e-3);
        /// <summary>Even number of segments (the middle parameter is a vertex) with chord error below tol.</summary>
        internal virtual int Segments(double tol)
        {
            double r = MaxRadius, step = r <= tol ? Math.PI / 4 : Math.Min(Math.PI / 8, 2 * Math.Acos(1 - tol / r));
            int n = (int)Math.Ceiling(Math.Abs(p1 - p0) / step);
            n = Math.Max(2, Math.Min(4000, n));
            return n + (n & 1);
        }
        internal List<XYZ> Polyline(double tol)
        {
            int n = Segments(tol);
            var ps = new List<XYZ>(n + 1);
            for (int i = 0; i <= n; i++) ps.Add(At(p0 + (p1 - p0) * i / n));
            return ps;
        }
        internal override IEnumerable<XYZ> Points() => Polyline(1e-3);
        internal override GeometryObject Transformed(Transform t) => Map(t);
        /// <summary>Nearest point of the (bound) curve.</summary>
        public virtual IntersectionResult Project(XYZ point)
        {
            int n = Math.Max(64, Segments(1e-3));
            double best = p0, bd = double.MaxValue, h = (p1 - p0) / n;
            for (int i = 0; i <= n; i++) { double t = p0 + h * i, d = At(t).DistanceTo(point); if (d < bd) { bd = d; best = t; } }
            double a = Math.Max(p0, best - h), b = Math.Min(p1, best + h);
            for (int k = 0; k < 60; k++)
            {
                double m1 = a + (b - a) / 3, m2 = b - (b - a) / 3;
                if (At(m1).DistanceTo(point) < At(m2).DistanceTo(point)) b = m2; else a = m1;
            }
            return Result(point, (a + b) / 2);
        }
        internal IntersectionResult Result(XYZ point, double t) { var q = At(t); return new IntersectionResult { XYZPoint = q, Parameter = t, Distance = q.DistanceTo(point) }; }
    }

    public partial class Line : Curve
    {
        private Line(XYZ origin, XYZ direction) { Origin = origin; Direction = direction.Normalize(); }
        public XYZ Origin { get; }
        public XYZ Direction { get; }
        internal override XYZ At(double t) => Origin + Direction * t;
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            double l = endpoint1.DistanceTo(endpoint2);
            if (l < XYZ.Tol) throw new Autodesk.Revit.Exceptions.ArgumentException("Curve length is too small for Revit's tolerance.");
            return new Line(endpoint1, endpoint2 - endpoint1) { p0 = 0, p1 = l };
        }
        internal override int Segments(double tol) => 1;
        internal override Curve Map(Transform t)
        {
            if (!bound) return new Line(t.OfPoint(Origin), t.OfVector(Direction)) { bound = false };
            return CreateBound(t.OfPoint(At(p0)), t.OfPoint(At(p1)));
        }
        public override IntersectionResult Project(XYZ point)
        {
            double t = (point - Origin).DotProduct(Direction);
            return Result(point, bound ? Math.Max(p0, Math.Min(p1, t)) : t);
        }
    }

    public partial class Arc : Curve
    {
        private Arc(XYZ center, double radius, XYZ x, XYZ y, double a0, double a1)
        {
            Center = center; Radius = radius; XDirection = x.Normalize(); YDirection = y.Normalize(); p0 = a0; p1 = a1;
        }
        public XYZ Center { get; }
        public double Radius { get; }
        public XYZ XDirection { get; }
        public XYZ YDirection { get; }
        public XYZ Normal => XDirection.CrossProduct(YDirection).Normalize();
        internal override double MaxRadius => Radius;
        internal override XYZ At(double t) => Center + (XDirection * Math.Cos(t) + YDirection * Math.Sin(t)) * Radius;
        public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis)
        {
            if (radius <= 0 || endAngle <= startAngle) throw new Autodesk.Revit.Exceptions.ArgumentException("The radius must be positive and endAngle greater than startAngle.");
            return new Arc(center, radius, xAxis, yAxis, startAngle, endAngle);
        }
        internal override Curve Map(Transform t)
        {
            XYZ x = t.OfVector(XDirection);
            return new Arc(t.OfPoint(Center), Radius * x.GetLength(), x, t.OfVector(YDirection), p0, p1) { bound = bound };
        }
        public override IntersectionResult Project(XYZ point)
        {
            XYZ d = point - Center;
            double t = Math.Atan2(d.DotProduct(YDirection), d.DotProduct(XDirection));
            t = p0 + Mod(t - p0);
            if (t > p1) t = At(p0).DistanceTo(point) <= At(p1).DistanceTo(point) ? p0 : p1;
            return Result(point, t);
        }
        internal static double Mod(double a) { a %= 2 * Math.PI; return a < 0 ? a + 2 * Math.PI : a; }
    }

    public partial class Ellipse : Curve
    {
        private Ellipse(XYZ center, double rx, double ry, XYZ x, XYZ y, double a0, double a1)
        {
            Center = center; RadiusX = rx; RadiusY = ry; XDirection = x.Normalize(); YDirection = y.Normalize(); p0 = a0; p1 = a1;
        }
        public XYZ Center { get; }
        public double RadiusX { get; }
        public double RadiusY { get; }
        public XYZ XDirection { get; }
        public XYZ YDirection { get; }
        internal override double MaxRadius => Math.Max(RadiusX, RadiusY);
        internal override XYZ At(double t) => Center + XDirection * (RadiusX * Math.Cos(t)) + YDirection * (RadiusY * Math.Sin(t));
        public static Curve CreateCurve(XYZ center, double xRadius, double yRadius, XYZ xAxis, XYZ yAxis, double startParameter, double endParameter)
        {
            if (xRadius <= 0 || yRadius <= 0 || endParameter <= startParameter) throw new Autodesk.Revit.Exceptions.ArgumentException("The radii must be positive and endParameter greater than startParameter.");
            return new Ellipse(center, xRadius, yRadius, xAxis, yAxis, startParameter, endParameter);
        }
        internal override Curve Map(Transform t)
        {
            XYZ x = t.OfVector(XDirection), y = t.OfVector(YDirection);
            return new Ellipse(t.OfPoint(Center), RadiusX * x.GetLength(), RadiusY * y.GetLength(), x, y, p0, p1) { bound = bound };
        }
    }

    /// <summary>Cubic Hermite curve through the points; tangents from neighbours; raw parameter i at point i.</summary>
    public partial class HermiteSpline : Curve
    {
        private HermiteSpline(IList<XYZ> points, IList<XYZ> tangents, bool periodic)
        {
            ControlPoints = points.ToList(); Tangents = tangents.ToList(); IsPeriodic = periodic;
            p0 = 0; p1 = periodic ? points.Count : points.Count - 1;
        }
        public IList<XYZ> ControlPoints { get; }
        public IList<XYZ> Tangents { get; }
        internal bool IsPeriodic { get; }
        public static HermiteSpline Create(IList<XYZ> controlPoints, bool periodic)
        {
            int n = controlPoints?.Count ?? 0;
            if (n < 2) throw new Autodesk.Revit.Exceptions.ArgumentException("A spline needs at least two points.");
            XYZ P(int i) => controlPoints[periodic ? (i + n) % n : Math.Max(0, Math.Min(n - 1, i))];
            var tangents = Enumerable.Range(0, n).Select(i => (P(i + 1) - P(i - 1)) / (periodic || (i > 0 && i < n - 1) ? 2 : 1)).ToList();
            return new HermiteSpline(controlPoints, tangents, periodic);
        }
        internal override XYZ At(double t)
        {
            int n = ControlPoints.Count, i = Math.Max(0, Math.Min((int)Math.Floor(t), (int)p1 - 1));
            double s = t - i, s2 = s * s, s3 = s2 * s;
            XYZ a = ControlPoints[i % n], b = ControlPoints[(i + 1) % n];
            return a * (2 * s3 - 3 * s2 + 1) + Tangents[i % n] * (s3 - 2 * s2 + s) + b * (-2 * s3 + 3 * s2) + Tangents[(i + 1) % n] * (s3 - s2);
        }
        internal override int Segments(double tol) => (int)Math.Round(p1 - p0) * (tol < 1e-4 ? 64 : 16);
        internal override Curve Map(Transform t) => new HermiteSpline(ControlPoints.Select(t.OfPoint).ToList(), Tangents.Select(t.OfVector).ToList(), IsPeriodic) { p0 = p0, p1 = p1, bound = bound };
    }

    public partial class Mesh : GeometryObject
    {
        internal readonly List<XYZ> vertices = new List<XYZ>();
        internal Mesh(IEnumerable<XYZ[]> triangles) { foreach (var t in triangles) vertices.AddRange(t); }
        public int NumTriangles => vertices.Count / 3;
        public MeshTriangle get_Triangle(int index) => new MeshTriangle(this, index);
        internal override IEnumerable<XYZ> Points() => vertices;
        internal override GeometryObject Transformed(Transform t) { var m = new Mesh(Enumerable.Empty<XYZ[]>()); m.vertices.AddRange(vertices.Select(t.OfPoint)); return m; }
    }

    public partial class MeshTriangle
    {
        private readonly Mesh mesh; private readonly int index;
        internal MeshTriangle(Mesh m, int i) { mesh = m; index = i; }
        public XYZ get_Vertex(int idx) => mesh.vertices[3 * index + idx];
    }

    // ---- edges, faces, solids ----
    public abstract partial class Face : GeometryObject
    {
        internal bool flip;
        public Reference Reference { get; internal set; }
        public abstract XYZ Evaluate(UV uv);
        /// <summary>Projection onto the face; null when the point does not project onto it.</summary>
        public abstract IntersectionResult Project(XYZ point);
        public virtual bool get_IsCyclic(int direction) => false;
        public virtual double get_Period(int direction) => throw new Autodesk.Revit.Exceptions.InvalidOperationException("The face is not periodic in this direction.");
        public XYZ ComputeNormal(UV point) { var n = RawNormal(point); return flip ? n.Negate() : n; }
        public Mesh Triangulate() => Triangulate(0.5);
        /// <summary>Triangles turned to the face's normal.</summary>
        public Mesh Triangulate(double levelOfDetail)
        {
            // This stub ignores levelOfDetail and always triangulates the same way; in Revit,
            // levelOfDetail (0 to 1) sets how finely the face is triangulated.
            var tris = Triangles().Where(t => !(t[1] - t[0]).CrossProduct(t[2] - t[0]).IsZeroLength()).ToList();
            var big = tris.OrderByDescending(t => (t[1] - t[0]).CrossProduct(t[2] - t[0]).GetLength()).FirstOrDefault();
            var pr = big == null ? null : Project((big[0] + big[1] + big[2]) / 3);
            if (pr != null && (big[1] - big[0]).CrossProduct(big[2] - big[0]).DotProduct(ComputeNormal(pr.UVPoint)) < 0)
                tris = tris.Select(t => new[] { t[0], t[2], t[1] }).ToList();
            return new Mesh(tris);
        }
        internal abstract IEnumerable<XYZ[]> Triangles();
        internal abstract XYZ RawNormal(UV uv);
        /// <summary>Nearest intersection origin + t*dir with t &gt;= -1e-9; false if the ray misses.</summary>
        internal abstract bool IntersectRay(XYZ origin, XYZ dir, out double t);
        /// <summary>Points the normal away from the solid's inside, sampled at uv.</summary>
        internal void Orient(UV uv, Func<XYZ, bool> inside) { flip = inside(Evaluate(uv) + RawNormal(uv) * 1e-6); }
    }

    public partial class PlanarFace : Face
    {
        private readonly List<List<Curve>> loops;
        internal readonly List<List<UV>> polys;
        /// <summary>A face in the plane (origin, xVec, yVec) bounded by curve loops (even-odd: inner loops are holes).</summary>
        internal PlanarFace(XYZ origin, XYZ xVec, XYZ yVec, IEnumerable<IEnumerable<Curve>> curveLoops)
        {
            Origin = origin; XVector = xVec.Normalize(); YVector = (yVec - XVector * yVec.DotProduct(XVector)).Normalize();
            loops = curveLoops.Select(l => l.ToList()).ToList();
            polys = loops.Select(l => l.SelectMany(c => c.Polyline(1e-5).Take(c.Segments(1e-5))).Select(ToUV).ToList()).ToList();
        }
        public XYZ Origin { get; }
        public XYZ XVector { get; }
        public XYZ YVector { get; }
        public XYZ FaceNormal => ComputeNormal(null);
        internal XYZ Normal => XVector.CrossProduct(YVector).Normalize();
        internal UV ToUV(XYZ p) { var d = p - Origin; return new UV(d.DotProduct(XVector), d.DotProduct(YVector)); }
        public override XYZ Evaluate(UV uv) => Origin + XVector * uv.U + YVector * uv.V;
        internal override XYZ RawNormal(UV uv) => Normal;
        internal bool Contains(UV uv) => Geo.EvenOdd(polys, uv);
        public override IntersectionResult Project(XYZ point)
        {
            var uv = ToUV(point);
            if (!Contains(uv)) return null;
            return new IntersectionResult { UVPoint = uv, XYZPoint = Evaluate(uv), Distance = Math.Abs((point - Origin).DotProduct(Normal)) };
        }
        internal override bool IntersectRay(XYZ origin, XYZ dir, out double t)
        {
            t = 0;
            double den = dir.DotProduct(Normal);
            if (Math.Abs(den) < 1e-12) return false;
            t = (Origin - origin).DotProduct(Normal) / den;
            return t >= -1e-9 && Contains(ToUV(origin + dir * t));
        }
        internal override IEnumerable<XYZ[]> Triangles()
        {
            var edges = polys.SelectMany(p => p.Select((a, i) => (a, b: p[(i + 1) % p.Count]))).Where(e => e.a.V != e.b.V).ToList();
            var vs = polys.SelectMany(p => p).Select(q => q.V).Distinct().OrderBy(v => v).ToList();
            double U(UV a, UV b, double v) => a.U + (b.U - a.U) * (v - a.V) / (b.V - a.V);
            for (int k = 1; k < vs.Count; k++)
            {
                double v0 = vs[k - 1], v1 = vs[k], vm = (v0 + v1) / 2;
                var cross = edges.Where(e => (e.a.V > vm) != (e.b.V > vm)).OrderBy(e => U(e.a, e.b, vm)).ToList();
                for (int i = 0; i + 1 < cross.Count; i += 2)
                {
                    XYZ a = Evaluate(new UV(U(cross[i].a, cross[i].b, v0), v0)), b = Evaluate(new UV(U(cross[i + 1].a, cross[i + 1].b, v0), v0));
                    XYZ c = Evaluate(new UV(U(cross[i + 1].a, cross[i + 1].b, v1), v1)), d = Evaluate(new UV(U(cross[i].a, cross[i].b, v1), v1));
                    yield return new[] { a, b, c };
                    yield return new[] { a, c, d };
                }
            }
        }
        internal override IEnumerable<XYZ> Points() => polys.SelectMany(p => p).Select(Evaluate);
        internal override GeometryObject Transformed(Transform t) =>
            new PlanarFace(t.OfPoint(Origin), t.OfVector(XVector), t.OfVector(YVector), loops.Select(l => l.Select(c => c.CreateTransformed(t)))) { flip = flip };
    }

    /// <summary>The surface of profile (a curve in the half plane of axis and x) turned from angle a0 to a1 about the axis; u is the angle, v the curve's raw parameter.</summary>
    public partial class RevolvedFace : Face
    {
        internal readonly Curve profile;
        internal readonly XYZ x, y;
        internal readonly double a0, a1;
        private List<XYZ[]> mesh;
        internal RevolvedFace(Curve profile, XYZ origin, XYZ axis, XYZ x, double a0, double a1)
        {
            this.profile = profile; Origin = origin; Axis = axis.Normalize(); this.x = x.Normalize(); y = Axis.CrossProduct(this.x); this.a0 = a0; this.a1 = a1;
        }
        public XYZ Origin { get; }
        public XYZ Axis { get; }
        internal bool Full => a1 - a0 >= 2 * Math.PI - 1e-9;
        internal XYZ Rotate(XYZ p, double angle) => Transform.CreateRotationAtPoint(Axis, angle, Origin).OfPoint(p);
        public override XYZ Evaluate(UV uv) => Rotate(profile.Evaluate(uv.V, false), uv.U);
        public override bool get_IsCyclic(int direction) => direction == 0; // periodic in u even when trimmed
        public override double get_Period(int direction) => get_IsCyclic(direction) ? 2 * Math.PI : base.get_Period(direction);
        internal override XYZ RawNormal(UV uv)
        {
            XYZ p = Evaluate(uv), du = Axis.CrossProduct(p - Origin);
            double h = 1e-6 * Math.Max(1, Math.Abs(profile.p1 - profile.p0));
            XYZ dv = Evaluate(new UV(uv.U, uv.V + h)) - Evaluate(new UV(uv.U, uv.V - h));
            var n = du.CrossProduct(dv);
            return n.IsZeroLength() ? (p - Origin - Axis * (p - Origin).DotProduct(Axis)).Normalize() : n.Normalize();
        }
        public override IntersectionResult Project(XYZ point)
        {
            var d = point - Origin;
            double ang = a0 + Arc.Mod(Math.Atan2(d.DotProduct(y), d.DotProduct(x)) - a0);
            if (ang > a1 + 1e-9)
            {
                if (Full) ang = a0; else return null;
            }
            var r = profile.Project(Rotate(point, -ang));
            bool atEnd = Math.Abs(r.Parameter - profile.p0) < 1e-9 || Math.Abs(r.Parameter - profile.p1) < 1e-9;
            if (atEnd && r.Distance > 1e-6) return null;
            return new IntersectionResult { UVPoint = new UV(ang, r.Parameter), XYZPoint = Rotate(r.XYZPoint, ang), Distance = r.Distance, Parameter = r.Parameter };
        }
        internal override IEnumerable<XYZ[]> Triangles() { IntersectRay(Origin, Axis, out _); return mesh; }
        internal override bool IntersectRay(XYZ origin, XYZ dir, out double t)
        {
            if (mesh == null)
            {   // a coarse mesh finds the hit, the true surface refines it
                var ps = profile.Polyline(1e-3);
                int n = Math.Max(2, (int)Math.Ceiling((a1 - a0) / (Math.PI / 36)));
                mesh = new List<XYZ[]>();
                for (int j = 0; j < n; j++)
                    for (int i = 1; i < ps.Count; i++)
                    {
                        double b0 = a0 + (a1 - a0) * j / n, b1 = a0 + (a1 - a0) * (j + 1) / n;
                        XYZ q00 = Rotate(ps[i - 1], b0), q10 = Rotate(ps[i], b0), q11 = Rotate(ps[i], b1), q01 = Rotate(ps[i - 1], b1);
                        mesh.Add(new[] { q00, q10, q11 }); mesh.Add(new[] { q00, q11, q01 });
                    }
            }
            t = double.MaxValue;
            foreach (var tri in mesh) if (Geo.RayTriangle(origin, dir, tri, out double s) && s < t) t = s;
            if (t == double.MaxValue) return false;
            var pr = Project(origin + dir * t);
            if (pr != null) t = Math.Max(0, (pr.XYZPoint - origin).DotProduct(dir) / dir.DotProduct(dir));
            return true;
        }
        internal override IEnumerable<XYZ> Points()
        {
            var ps = profile.Polyline(1e-3);
            for (int j = 0; j <= 72; j++) foreach (var p in ps) yield return Rotate(p, a0 + (a1 - a0) * j / 72);
        }
        internal override GeometryObject Transformed(Transform t) => Copy(profile.CreateTransformed(t), t.OfPoint(Origin), t.OfVector(Axis), t.OfVector(x));
        internal virtual RevolvedFace Copy(Curve c, XYZ o, XYZ axis, XYZ xDir) => new RevolvedFace(c, o, axis, xDir, a0, a1) { flip = flip };
    }

    /// <summary>A revolved face made from a line parallel to the axis (an extruded arc, a revolved line).</summary>
    public partial class CylindricalFace : RevolvedFace
    {
        internal CylindricalFace(Line line, XYZ origin, XYZ axis, XYZ x, double a0, double a1) : base(line, origin, axis, x, a0, a1) { }
        internal override RevolvedFace Copy(Curve c, XYZ o, XYZ axis, XYZ xDir) => new CylindricalFace((Line)c, o, axis, xDir, a0, a1) { flip = flip };
    }

    public partial class Solid : GeometryObject
    {
        internal Solid(IEnumerable<Face> faces, double volume) { foreach (var f in faces) Faces.Append(f); Volume = volume; }
        public FaceArray Faces { get; } = new FaceArray();
        public double Volume { get; }
        public BoundingBoxXYZ GetBoundingBox() => BoundingBoxXYZ.Of(Points());
        internal override IEnumerable<XYZ> Points() => Faces.SelectMany(f => f.Points());
        internal override GeometryObject Transformed(Transform t) => new Solid(Faces.Select(f => (Face)f.Transformed(t)), Volume * Math.Abs(t.Determinant));
        internal Solid Bind(ElementId owner)
        {
            foreach (var f in Faces) f.Reference = new Reference(owner, f);
            return this;
        }

        internal static Solid CreateExtrusion(CurveArrArray profile, XYZ direction, double start, double end)
        {
            var region = new Geo.Region(profile);
            XYZ dir = direction.Normalize(), n = region.Plane.Normal;
            if (end < start) { var s = start; start = end; end = s; }
            Transform ts = Transform.CreateTranslation(dir * start), te = Transform.CreateTranslation(dir * end);
            Func<XYZ, bool> inside = p => region.Contains(p) && (p - region.Plane.Origin).DotProduct(dir) > start && (p - region.Plane.Origin).DotProduct(dir) < end;
            var pl = region.Plane;
            var faces = new List<Face>
            {
                new PlanarFace(ts.OfPoint(pl.Origin), pl.XVec, pl.YVec, region.Loops.Select(l => l.Select(c => c.CreateTransformed(ts)))),
                new PlanarFace(te.OfPoint(pl.Origin), pl.XVec, pl.YVec, region.Loops.Select(l => l.Select(c => c.CreateTransformed(te)))),
            };
            faces[0].flip = n.DotProduct(dir) > 0;
            faces[1].flip = n.DotProduct(dir) < 0;
            foreach (var c in region.Loops.SelectMany(l => l))
            {
                if (c is Arc arc && Math.Abs(Math.Abs(arc.Normal.DotProduct(dir)) - 1) < 1e-9)
                {
                    XYZ p = arc.Center + arc.XDirection * arc.Radius;
                    var line = Line.CreateBound(p + dir * start, p + dir * end);
                    var f = new CylindricalFace(line, arc.Center, arc.Normal, arc.XDirection, arc.p0, arc.p1);
                    f.Orient(new UV((arc.p0 + arc.p1) / 2, (line.p0 + line.p1) / 2), inside);
                    faces.Add(f);
                    continue;
                }
                var ps = c.Polyline(1e-5);
                for (int i = 1; i < ps.Count; i++)
                {
                    XYZ a = ps[i - 1], b = ps[i], x = (b - a).Normalize();
                    var f = new PlanarFace(a + dir * start, x, dir, new[] { new Curve[] {
                        Line.CreateBound(a + dir * start, b + dir * start), Line.CreateBound(b + dir * start, b + dir * end),
                        Line.CreateBound(b + dir * end, a + dir * end), Line.CreateBound(a + dir * end, a + dir * start) } });
                    f.Orient(f.ToUV((a + b) / 2 + dir * ((start + end) / 2)), inside);
                    faces.Add(f);
                }
            }
            return new Solid(faces, region.Area * (end - start) * Math.Abs(n.DotProduct(dir)));
        }

        internal static Solid CreateRevolution(CurveArrArray profile, XYZ axisOrigin, XYZ axisDirection, double startAngle, double endAngle)
        {
            var region = new Geo.Region(profile);
            XYZ axis = axisDirection.Normalize();
            if (endAngle < startAngle) { var s = startAngle; startAngle = endAngle; endAngle = s; }
            XYZ Radial(XYZ p) { var d = p - axisOrigin; return d - axis * d.DotProduct(axis); }
            XYZ x = region.Loops.SelectMany(l => l).SelectMany(c => c.Polyline(1e-3)).Select(Radial).OrderByDescending(v => v.GetLength()).First().Normalize();
            XYZ y = axis.CrossProduct(x);
            Func<XYZ, bool> inside = p =>
            {
                var d = p - axisOrigin;
                double ang = startAngle + Arc.Mod(Math.Atan2(d.DotProduct(y), d.DotProduct(x)) - startAngle);
                return ang < endAngle && region.Contains(Transform.CreateRotationAtPoint(axis, -ang, axisOrigin).OfPoint(p));
            };
            var faces = new List<Face>();
            foreach (var c in region.Loops.SelectMany(l => l))
            {
                if (c is Line ln && ln.Direction.CrossProduct(axis).IsZeroLength())
                {
                    if (Radial(ln.Origin).GetLength() < 1e-9) continue; // on the axis
                    faces.Add(new CylindricalFace(ln, axisOrigin, axis, x, startAngle, endAngle));
                }
                else faces.Add(new RevolvedFace(c, axisOrigin, axis, x, startAngle, endAngle));
                var f = faces[faces.Count - 1];
                f.Orient(new UV((startAngle + endAngle) / 2, c.ComputeRawParameter(0.5)), inside);
            }
            if (endAngle - startAngle < 2 * Math.PI - 1e-9)
            {
                foreach (var ang in new[] { startAngle, endAngle })
                {
                    var r = Transform.CreateRotationAtPoint(axis, ang, axisOrigin);
                    var pl = region.Plane;
                    var f = new PlanarFace(r.OfPoint(pl.Origin), r.OfVector(pl.XVec), r.OfVector(pl.YVec), region.Loops.Select(l => l.Select(c => c.CreateTransformed(r))));
                    f.flip = (f.Normal.DotProduct(r.OfVector(y)) > 0) == (ang == startAngle);
                    faces.Add(f);
                }
            }
            double area = region.Area;
            double rc = Radial(region.Centroid).GetLength();
            return new Solid(faces, area * rc * (endAngle - startAngle));
        }
    }

    public static partial class SolidUtils
    {
        public static Solid CreateTransformed(Solid solid, Transform transform) => (Solid)solid.Transformed(transform);
        public static Solid Clone(Solid solid) => CreateTransformed(solid, Transform.Identity);
    }

    internal static class Geo
    {
        /// <summary>Plane through the points (Newell's normal); null if they are collinear.</summary>
        internal static Plane FitPlane(IList<XYZ> pts)
        {
            double nx = 0, ny = 0, nz = 0;
            XYZ c = XYZ.Zero;
            for (int i = 0; i < pts.Count; i++)
            {
                XYZ a = pts[i], b = pts[(i + 1) % pts.Count];
                nx += (a.Y - b.Y) * (a.Z + b.Z); ny += (a.Z - b.Z) * (a.X + b.X); nz += (a.X - b.X) * (a.Y + b.Y);
                c += a;
            }
            var n = new XYZ(nx, ny, nz);
            if (n.GetLength() < 1e-12) return null;
            return Plane.CreateByNormalAndOrigin(n, pts[0]);
        }
        internal static bool EvenOdd(List<List<UV>> polys, UV p)
        {
            bool inside = false;
            foreach (var poly in polys)
                for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
                {
                    UV a = poly[i], b = poly[j];
                    if ((a.V > p.V) != (b.V > p.V) && p.U < (b.U - a.U) * (p.V - a.V) / (b.V - a.V) + a.U) inside = !inside;
                }
            return inside;
        }
        /// <summary>Area of the even-odd region; centroid in uv.</summary>
        internal static double Area(List<List<UV>> polys, out UV centroid)
        {
            double area = 0, cu = 0, cv = 0;
            foreach (var poly in polys)
            {
                double a = 0, u = 0, v = 0;
                for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
                {
                    double cr = poly[j].U * poly[i].V - poly[i].U * poly[j].V;
                    a += cr; u += (poly[j].U + poly[i].U) * cr; v += (poly[j].V + poly[i].V) * cr;
                }
                if (Math.Abs(a) < 1e-18) continue;
                int depth = polys.Count(o => o != poly && EvenOdd(new List<List<UV>> { o }, poly[0]));
                double sign = (depth % 2 == 0 ? 1 : -1) * Math.Sign(a);
                area += sign * Math.Abs(a) / 2; cu += sign * u / 6; cv += sign * v / 6;
            }
            centroid = area == 0 ? new UV(0, 0) : new UV(cu / area, cv / area);
            return area;
        }
        internal static bool RayTriangle(XYZ o, XYZ d, XYZ[] tri, out double t)
        {
            t = 0;
            XYZ e1 = tri[1] - tri[0], e2 = tri[2] - tri[0], p = d.CrossProduct(e2);
            double det = e1.DotProduct(p);
            if (Math.Abs(det) < 1e-15) return false;
            XYZ s = o - tri[0];
            double u = s.DotProduct(p) / det;
            if (u < -1e-9 || u > 1 + 1e-9) return false;
            XYZ q = s.CrossProduct(e1);
            double v = d.DotProduct(q) / det;
            if (v < -1e-9 || u + v > 1 + 1e-9) return false;
            t = e2.DotProduct(q) / det;
            return t >= -1e-9;
        }

        /// <summary>A planar profile: curve loops, their plane and polygons (even-odd).</summary>
        internal sealed class Region
        {
            internal readonly List<List<Curve>> Loops;
            internal readonly Plane Plane;
            private readonly List<List<UV>> polys;
            internal Region(CurveArrArray profile)
            {
                Loops = profile.Select(l => l.ToList()).Where(l => l.Count > 0).ToList();
                Plane = Loops.Select(l => FitPlane(l.SelectMany(c => c.Polyline(1e-3)).ToList())).FirstOrDefault(p => p != null)
                    ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The profile is not a closed planar loop.");
                polys = Loops.Select(l => l.SelectMany(c => c.Polyline(1e-5).Take(c.Segments(1e-5))).Select(ToUV).ToList()).ToList();
            }
            private UV ToUV(XYZ p) { Plane.Project(p, out UV uv, out _); return uv; }
            internal bool Contains(XYZ p) => EvenOdd(polys, ToUV(p));
            internal double Area => Math.Abs(Geo.Area(polys, out _));
            internal XYZ Centroid { get { Geo.Area(polys, out UV c); return Plane.ToXYZ(c.U, c.V); } }
        }
    }
}
