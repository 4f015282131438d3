/*
 * Exercises the document's file round trip and the static readers that pull single parts out of a
 * saved file without the caller keeping a document. Each test gets its path from
 * TestFiles.NewFile, saves a document built in memory, then reopens or quick-reads it. BuildEmf
 * assembles a tiny vector image record by record so the preview tests know its exact size and what
 * it paints.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Calbelia.Pen.Utils;
using Xunit;

namespace Calbelia.Pen.Document.Tests
{
	/// <summary>
	/// Documents saved to files, reopened, read quickly and previewed.
	/// </summary>
	public class DocumentTests
	{
		[Fact]
		public void NewDocument_SavedAndReopened_KeepsItsTreeAndManifest()
		{
			string file = TestFiles.NewFile("sheet.doc");
			LDocument doc = new LDocument();
			Assert.Equal("1.0", doc.Version);
			Assert.True(doc.VersionIsSupported);
			Assert.False(LDocument.SupportVersion("2.0"));
			Assert.True(doc.IsManaged);
			Assert.False(doc.PadFileProvided);
			// Attributes read as zero while the document has no file behind it; after saving and
			// reopening they are non-zero.
			Assert.Equal((FileAttributes)0, doc.GetAttributes());
			doc.Paper.Address = "1.2.3.4";
			Assert.True(doc.Save(file));
			Assert.Equal(file, doc.FileName);

			LDocument reopened = new LDocument(file);
			Assert.True(reopened.IsWellFormed);
			Assert.Equal(doc.XmlTree, reopened.XmlTree);
			Assert.NotEqual((FileAttributes)0, reopened.GetAttributes());
			Assert.Empty(reopened.AttachedFileList);
			// Assigning null leaves an empty list rather than null.
			reopened.AttachedFileList = null;
			Assert.Empty(reopened.AttachedFileList);

			reopened.PadFileProvided = true;
			reopened.IsManaged = false;
			// Save without a path writes back to the file the document was opened from; the third
			// read checks that both flags and the paper address survived.
			reopened.Save();
			LDocument third = new LDocument(file);
			Assert.True(third.PadFileProvided);
			Assert.False(third.IsManaged);
			Assert.Equal("1.2.3.4", third.Paper.Address);
		}

		[Fact]
		public void FileThatIsNotXml_OpensAsNotWellFormed()
		{
			string file = TestFiles.NewFile("broken.doc");
			File.WriteAllText(file, "this is not xml");
			// Content that is not XML makes the document report IsWellFormed false instead of
			// throwing.
			Assert.False(new LDocument(file).IsWellFormed);
		}

		[Fact]
		public void QuickReads_ReturnIdentityFieldsImageAndHistory()
		{
			string file = TestFiles.NewFile("sheet.doc");
			LDocument doc = new LDocument();
			doc.Paper.Address = "1.2.3.4";
			doc.Paper.PenId = "pen-1";
			doc.Paper.CopyNumber = 3;
			doc.Paper.IoLocalGuid = "guid-1";
			TestFiles.SetField(doc, "to", "bob");
			TestFiles.SetField(doc, "subject", "hello");
			doc.Image.BinaryContent = new byte[] { 1, 2, 3 };
			DateTime sync = new DateTime(2024, 1, 2, 3, 4, 5);
			doc.History.LastSynchronized = sync;
			doc.History.Created = sync.AddDays(-1);
			doc.History.LastModified = sync.AddHours(1);
			doc.History.Actions.Add(sync, RuleConst.ActionEnum.LAST, RuleConst.ActionStatusEnum.SUCCESS, true);
			doc.History.Actions.Add(sync, RuleConst.ActionEnum.NONE, RuleConst.ActionStatusEnum.SUCCESS, true);
			doc.Save(file);

			string address, penId, bookNumber, ioLocalGuid, version;
			// Copy number 3 comes back as the text "3" in bookNumber, and the version is read as
			// well.
			Assert.True(LDocument.GetIdentity(file, out address, out penId, out bookNumber, out ioLocalGuid, out version));
			Assert.Equal(new[] { "1.2.3.4", "pen-1", "3", "guid-1", "1.0" }, new[] { address, penId, bookNumber, ioLocalGuid, version });

			// A name with no field yields null at its own position, so the result lines up with
			// the names asked for.
			Assert.Equal(new[] { "hello", null }, LDocument.GetIcrFields(file, new[] { "subject", "missing" }));
			Assert.Equal(new byte[] { 1, 2, 3 }, LDocument.GetImage(file));

			DateTime lastSync, created, lastModified;
			RuleConst.ActionEnum lastAction;
			LDocument.GetHistory(file, out lastSync, out created, out lastModified, out lastAction);
			Assert.Equal(sync, lastSync);
			Assert.Equal(sync.AddDays(-1), created);
			Assert.Equal(sync.AddHours(1), lastModified);
			// The last action is the one added last, NONE here, not the LAST value of the earlier
			// entry.
			Assert.Equal(RuleConst.ActionEnum.NONE, lastAction);
		}

		[Fact]
		public void QuickReads_OfUnmanagedOrEmptyDocument_GiveFailureAndDefaults()
		{
			string file = TestFiles.NewFile("sheet.doc");
			LDocument doc = new LDocument();
			doc.IsManaged = false;
			doc.Save(file);

			string address, penId, bookNumber, ioLocalGuid, version;
			// An unmanaged document makes GetIdentity return false, yet the version is still
			// filled in.
			Assert.False(LDocument.GetIdentity(file, out address, out penId, out bookNumber, out ioLocalGuid, out version));
			Assert.Equal("1.0", version);

			DateTime lastSync, created, lastModified;
			RuleConst.ActionEnum lastAction;
			LDocument.GetHistory(file, out lastSync, out created, out lastModified, out lastAction);
			Assert.Equal(DateTime.MinValue, lastSync);
			Assert.Equal(DateTime.MinValue, created);
			Assert.Equal(DateTime.MinValue, lastModified);
			// With no times and no actions stored, the times read as DateTime.MinValue and the
			// last action as ActionEnum.LAST.
			Assert.Equal(RuleConst.ActionEnum.LAST, lastAction);
		}

		/// <summary>A 100 x 50 pixel EMF: a header, the stock black brush selected, one polygon filling it, EOF.</summary>
		private static byte[] BuildEmf()
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			int[] bounds = { 0, 0, 99, 49 };
			int[] polygon = { 0, 0, 99, 0, 99, 49, 0, 49 };
			// Header 88 + select 12 + polygon 28 plus four points of 8 bytes + end 20 gives 180
			// bytes, the total the header must state.
			int total = 88 + 12 + (28 + 8 * 4) + 20;
			// EMR_HEADER
			w.Write(1); w.Write(88);
			// Bounds are inclusive pixel corners, so 0..99 by 0..49 is 100 by 50 pixels.
			foreach (int v in bounds) w.Write(v);
			foreach (int v in new[] { 0, 0, 2540, 1270 }) w.Write(v);
			// Standard EMF signature, format version, the 180-byte total and four records.
			w.Write(0x464D4520); w.Write(0x10000); w.Write(total); w.Write(4);
			// Handle count 1 covers only the reserved slot zero, since the brush selected is a
			// stock object.
			w.Write((short)1); w.Write((short)0);
			w.Write(0); w.Write(0); w.Write(0);
			// Reference device of 1000 by 1000 pixels on 254 by 254 mm, about 3.94 pixels per mm,
			// so the 2540 by 1270 frame in hundredths of a millimetre maps back to 100 by 50
			// pixels.
			w.Write(1000); w.Write(1000); w.Write(254); w.Write(254);
			// EMR_SELECTOBJECT, BLACK_BRUSH
			w.Write(37); w.Write(12); w.Write(unchecked((int)0x80000004));
			// EMR_POLYGON
			w.Write(3); w.Write(28 + 8 * 4);
			foreach (int v in bounds) w.Write(v);
			w.Write(4);
			foreach (int v in polygon) w.Write(v);
			// EMR_EOF
			w.Write(14); w.Write(20); w.Write(0); w.Write(16); w.Write(20);
			w.Flush();
			return ms.ToArray();
		}

		/// <summary>
		/// Saves a new document whose preview has the given format and bytes, and returns the file
		/// path.
		/// </summary>
		private static string SavePreview(byte[] content, DocumentConst.PreviewFormat format)
		{
			string file = TestFiles.NewFile("preview.doc");
			LDocument doc = new LDocument();
			doc.Image.Format = format;
			doc.Image.BinaryContent = content;
			doc.Save(file);
			return file;
		}

		[Fact]
		public void Preview_GivesTheImageOfItsFormat()
		{
			MemoryStream bmp = new MemoryStream();
			new Bitmap(4, 2).Save(bmp, ImageFormat.Bmp);
			Image image;

			// GetPreview returns the stored format and decodes the bytes into the matching image
			// type.
			Assert.Equal(DocumentConst.PreviewFormat.BMP, LDocument.GetPreview(SavePreview(bmp.ToArray(), DocumentConst.PreviewFormat.BMP), out image));
			Assert.IsType<Bitmap>(image);
			Assert.Equal(4, image.Width);

			Assert.Equal(DocumentConst.PreviewFormat.EMF, LDocument.GetPreview(SavePreview(BuildEmf(), DocumentConst.PreviewFormat.EMF), out image));
			Assert.IsType<Metafile>(image);

			// One byte is no JPEG: the format is still reported but no image is produced.
			Assert.Equal(DocumentConst.PreviewFormat.Jpeg, LDocument.GetPreview(SavePreview(new byte[] { 1 }, DocumentConst.PreviewFormat.Jpeg), out image));
			Assert.Null(image);

			string empty = TestFiles.NewFile("empty.doc");
			new LDocument().Save(empty);
			Assert.Equal(DocumentConst.PreviewFormat.NONE, LDocument.GetPreview(empty, out image));
			Assert.Null(image);
		}

		[Fact]
		public void Preview_IsDrawnScaledAndCentred()
		{
			string file = SavePreview(BuildEmf(), DocumentConst.PreviewFormat.EMF);
			Bitmap canvas = new Bitmap(300, 100);
			Graphics g = Graphics.FromImage(canvas);
			g.Clear(Color.White);
			// The preview is drawn into the given rectangle of the canvas, keeping its aspect
			// ratio.
			LDocument.GetPreview(file, ref g, new Rectangle(0, 0, 300, 100));
			g.Dispose();

			// The 2:1 image fills the height and is centred: 200 pixels wide, from x = 50 to 250.
			Assert.Equal(Color.Black.ToArgb(), canvas.GetPixel(150, 50).ToArgb());
			// Scale is min(300/100, 100/50) = 2, so x = 60 lies just inside the left edge at 50,
			// while x = 30 and 270 lie in the white margins.
			Assert.Equal(Color.Black.ToArgb(), canvas.GetPixel(60, 50).ToArgb());
			Assert.Equal(Color.White.ToArgb(), canvas.GetPixel(30, 50).ToArgb());
			Assert.Equal(Color.White.ToArgb(), canvas.GetPixel(270, 50).ToArgb());
		}
	}
}
