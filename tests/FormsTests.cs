/*
 * Covers the recognition field list, loading a preview file, and the Email, Task and Calendar
 * views, which read their values from recognition fields and checkbox paper areas of one document.
 * FormDocument fills every field the three forms use and adds their checkboxes with no stamp, so
 * each test starts with all boxes unticked.
 */
using System;
using System.IO;
using Calbelia.Pen.Utils;
using Xunit;

namespace Calbelia.Pen.Document.Tests
{
	/// <summary>
	/// Recognition results, the preview image and the forms read from them.
	/// </summary>
	public class FormsTests
	{
		[Fact]
		public void IcrFields_AreAddedAndFoundByName()
		{
			LIcr icr = new LDocument().Icr;
			Assert.Equal(0, icr.Fields.Add("to"));
			Assert.Equal(1, icr.Fields.Add("subject"));
			icr.Fields.Field("subject").Text = "hello";
			icr.Engine = "engine-1";

			Assert.Equal("hello", icr.Fields.Field("subject").Text);
			Assert.Equal("subject", icr.Fields[1].Name);
			// Field returns an object even for a name never added; Exists tells them apart.
			Assert.True(icr.Fields.Field("to").Exists());
			Assert.False(icr.Fields.Field("cc").Exists());
			Assert.Equal(new[] { "to", "subject" }, icr.Fields.Names);
			Assert.Equal(2, icr.Fields.Count);
			Assert.Equal("engine-1", icr.Engine);
		}

		[Fact]
		public void Image_LoadsAFileAsBase64()
		{
			string file = TestFiles.NewFile("preview.bmp");
			byte[] bytes = { 66, 77, 0, 255, 7 };
			File.WriteAllBytes(file, bytes);
			LImage image = new LDocument().Image;
			image.LoadFile(file, DocumentConst.PreviewFormat.BMP);

			Assert.Equal(DocumentConst.PreviewFormat.BMP, image.Format);
			// The file's bytes are held as Base64 text and BinaryContent decodes them back.
			Assert.Equal(Convert.ToBase64String(bytes), image.Base64Content);
			Assert.Equal(bytes, image.BinaryContent);
			Assert.ThrowsAny<IOException>(() => image.LoadFile(TestFiles.NewFile("missing.bmp"), DocumentConst.PreviewFormat.BMP));
		}

		private static LDocument FormDocument()
		{
			LDocument doc = new LDocument();
			// Years are two-digit texts; the forms read "14" and "25" as 2014 and 2025.
			string[,] fields = {
				{ "to", "ann" }, { "to2", "ben" }, { "cc", "cat" }, { "bcc", "dan" }, { "subject", "plan" },
				{ "duemonth", "3" }, { "dueday", "7" }, { "dueyear", "14" },
				{ "startmonth", "12" }, { "startday", "24" }, { "startyear", "25" },
				{ "starthour", "3" }, { "startminute", "15" }, { "endhour", "12" }, { "endminute", "45" } };
			for (int i = 0; i < fields.GetLength(0); i++)
				TestFiles.SetField(doc, fields[i, 0], fields[i, 1]);
			foreach (string box in new[] { "reminder", "startam", "startpm", "endam", "endpm" })
				doc.Paper.Areas.Add(box, 0, 0, 1, 1, "checkbox");
			return doc;
		}

		[Fact]
		public void Forms_ReadEmailTaskAndCalendar()
		{
			LDocument doc = FormDocument();
			Email email = new Email(ref doc);
			Assert.Equal(new[] { "ann", "ben", "cat", "dan", "plan" }, new[] { email.To, email.To2, email.Cc, email.Bcc, email.Subject });

			Task task = new Task(ref doc);
			Calendar calendar = new Calendar(ref doc);
			Assert.Equal(new DateTime(2014, 3, 7), task.DueDate);
			Assert.Equal("plan", task.Subject);
			Assert.Equal("plan", calendar.Subject);
			Assert.False(task.ReminderIsChecked);
			Assert.False(calendar.ReminderIsChecked);
			// A checkbox counts as ticked once its area's Last stamp is above zero, and the views
			// read the document live, so objects built earlier see the change.
			doc.Paper.Areas.Area("reminder").Last = 3;
			Assert.True(task.ReminderIsChecked);
			Assert.True(calendar.ReminderIsChecked);

			Assert.Equal(new DateTime(2025, 12, 24), calendar.Date);
			// With both AM and PM ticked the later stamp wins: PM at 2 beats AM at 1, so start
			// hour 3 becomes 15 and end hour 12 stays 12.
			doc.Paper.Areas.Area("startam").Last = 1;
			doc.Paper.Areas.Area("startpm").Last = 2;
			doc.Paper.Areas.Area("endam").Last = 1;
			doc.Paper.Areas.Area("endpm").Last = 2;
			Assert.Equal(new DateTime(2025, 12, 24, 15, 15, 0), calendar.StartTime);
			Assert.Equal(new DateTime(2025, 12, 24, 12, 45, 0), calendar.EndTime);

			doc.Paper.Areas.Area("startam").Last = 3;
			Assert.Equal(new DateTime(2025, 12, 24, 3, 15, 0), calendar.StartTime);
			// 12 AM is midnight, hour 0.
			doc.Icr.Fields.Field("starthour").Text = "12";
			Assert.Equal(new DateTime(2025, 12, 24, 0, 15, 0), calendar.StartTime);
		}

		[Fact]
		public void Forms_FallBackForImpossibleDatesAndTimes()
		{
			LDocument doc = FormDocument();
			doc.Icr.Fields.Field("starthour").Text = "25";
			doc.Icr.Fields.Field("duemonth").Text = "13";
			// Hour 25 is impossible, so StartTime falls back to the calendar date at midnight;
			// month 13 leaves DueDate at DateTime.MinValue.
			Assert.Equal(new DateTime(2025, 12, 24), new Calendar(ref doc).StartTime);
			Assert.Equal(DateTime.MinValue, new Task(ref doc).DueDate);
		}
	}
}
