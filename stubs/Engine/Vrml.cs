// Stands in for the engine's _VRML scene writer: shapes of indexed triangles with a diffuse colour,
// written as plain VRML 2.0 text.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace _VRML
{
	public sealed class VrmlScene
	{
		private sealed class Shape
		{
			public string Name;
			public double[] Color;
			public List<double> Points = new List<double>();
			public List<int> Indices = new List<int>();
		}

		private readonly List<Shape> shapes = new List<Shape>();

		/// <summary>Starts a shape; the points and triangles that follow belong to it.</summary>
		public void BeginShape(string name, double red, double green, double blue)
		{
			shapes.Add(new Shape { Name = name, Color = new[] { red, green, blue } });
		}

		/// <summary>Adds a point to the current shape and returns its index there.</summary>
		public int AddPoint(double x, double y, double z)
		{
			Shape s = shapes[shapes.Count - 1];
			s.Points.Add(x); s.Points.Add(y); s.Points.Add(z);
			return s.Points.Count / 3 - 1;
		}

		public void AddTriangle(int a, int b, int c)
		{
			shapes[shapes.Count - 1].Indices.AddRange(new[] { a, b, c, -1 });
		}

		public void Write(TextWriter w)
		{
			CultureInfo ci = CultureInfo.InvariantCulture;
			w.WriteLine("#VRML V2.0 utf8");
			foreach (Shape s in shapes)
			{
				string def = Regex.Replace(s.Name ?? "", "[^A-Za-z0-9_]", "_");
				w.WriteLine("DEF {0} Shape {{", def.Length == 0 || char.IsDigit(def[0]) ? "_" + def : def);
				w.WriteLine(string.Format(ci, "  appearance Appearance {{ material Material {{ diffuseColor {0} {1} {2} }} }}", s.Color[0], s.Color[1], s.Color[2]));
				w.WriteLine("  geometry IndexedFaceSet {");
				w.Write("    coord Coordinate { point [");
				for (int i = 0; i < s.Points.Count; i += 3)
					w.Write(string.Format(ci, "{0}{1} {2} {3}", i == 0 ? " " : ", ", s.Points[i], s.Points[i + 1], s.Points[i + 2]));
				w.WriteLine(" ] }");
				w.WriteLine("    coordIndex [ {0} ]", string.Join(", ", s.Indices));
				w.WriteLine("  }");
				w.WriteLine("}");
			}
		}
	}
}
