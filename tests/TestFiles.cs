using System;
using System.IO;

namespace Calbelia.Pen.Document.Tests
{
	/// <summary>
	/// Fresh temporary folders and files for the tests.
	/// </summary>
	internal static class TestFiles
	{
		internal static string NewFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "calbelia-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		internal static string NewFile(string name)
		{
			return Path.Combine(NewFolder(), name);
		}

		/// <summary>Adds an ICR field and sets its text.</summary>
		internal static void SetField(LDocument doc, string name, string text)
		{
			doc.Icr.Fields.Add(name);
			doc.Icr.Fields.Field(name).Text = text;
		}

		/// <summary>Adds one stroke of one point to the named area of a layer, creating the area.</summary>
		internal static void AddInk(LLayer layer, string area, int startS)
		{
			LArea la = layer.Areas.Area(area);
			if (!la.Exists())
				la = layer.Areas[layer.Areas.Add(area)];
			LStroke stroke = la.Strokes[la.Strokes.Add(10, startS, 0)];
			stroke.Points.Add(new float[] { 1 }, new float[] { 1 }, new byte[] { 1 });
		}
	}
}
