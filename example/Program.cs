/*
 * Builds a one-page e-mail form in memory, saves it under the folder given as the only argument,
 * then reads it back through the static file readers and a folder search. The same two area names
 * key the paper areas, the recognition fields and the inked layer areas.
 */
using System;
using System.IO;

using Calbelia.Pen.Document;
using Calbelia.Pen.Utils;

namespace Calbelia.Pen.Document.Example
{
	/// <summary>
	/// Writes an e-mail form into the folder given on the command line, then reads and finds it.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			// Any argument count other than one prints the usage line and exits with 1, the same
			// code used when saving fails.
			if (args.Length != 1)
			{
				Console.Error.WriteLine("usage: example <folder>");
				return 1;
			}
			string fileName = Path.Combine(args[0], "sheet.doc");

			LDocument doc = new LDocument();
			doc.Paper.Address = "1.2.3.4";
			doc.Paper.PenId = "pen-42";
			doc.Paper.CopyNumber = 7;
			doc.Paper.Areas.Add("to", 10, 10, 400, 40, "text");
			doc.Paper.Areas.Add("subject", 60, 10, 400, 40, "text");

			doc.Icr.Engine = "handwriting";
			doc.Icr.Fields.Add("to");
			doc.Icr.Fields.Field("to").Text = "alice@example.com";
			doc.Icr.Fields.Add("subject");
			doc.Icr.Fields.Field("subject").Text = "Lunch on Friday";

			LLayer layer = doc.Layers[doc.Layers.Add()];
			foreach (string name in new string[] { "to", "subject" })
			{
				LArea area = layer.Areas[layer.Areas.Add(name)];
				// Strokes.Add takes duration, start seconds and start milliseconds and returns the
				// new stroke's index, so this stroke starts at 1700000000.5 seconds.
				LStroke stroke = area.Strokes[area.Strokes.Add(250, 1700000000, 500)];
				// The three arrays are parallel, one entry per point: x, y and pen force.
				stroke.Points.Add(new float[] { 12, 14, 17 }, new float[] { 20, 21, 23 }, new byte[] { 80, 90, 85 });
			}

			doc.EditableEmbeddedTags.SetActivityFromService("email");
			doc.EditableEmbeddedTags.Update(ref doc);
			doc.UpdateTimeStampsAfterChangingStrokes();
			if (!doc.Save(fileName))
			{
				Console.Error.WriteLine("could not save " + fileName);
				return 1;
			}

			string address, penId, bookNumber, ioLocalGuid, version;
			// bookNumber receives the paper's copy number as text; the result is the document's
			// managed flag.
			bool managed = LDocument.GetIdentity(fileName, out address, out penId, out bookNumber, out ioLocalGuid, out version);
			Console.WriteLine("identity: managed={0} version={1} address={2} pen={3} copy={4}", managed, version, address, penId, bookNumber);

			string[] names = { "to", "subject" };
			string[] values = LDocument.GetIcrFields(fileName, names);
			for (int i = 0; i < names.Length; i++)
				Console.WriteLine("icr {0}: {1}", names[i], values[i]);

			// Arguments: folder searched with its subfolders, file pattern, activity bit mask, two
			// texts matched case-insensitively against subject and recipient, marked status, then
			// minimum and maximum download, creation and modification times, and the pen id.
			string[] found = LDocument.Search(args[0], "*.doc", (uint)RuleConst.ActivityEnum.EMAIL, "lunch", "lunch",
				RuleConst.StatusEnum.NONE, DateTime.MinValue, DateTime.MaxValue, DateTime.MinValue, DateTime.MaxValue,
				DateTime.MinValue, DateTime.MaxValue, "pen-42");
			foreach (string hit in found)
				Console.WriteLine("found: " + hit);
			return 0;
		}
	}
}
