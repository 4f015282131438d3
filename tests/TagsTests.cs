/*
 * Tests the editable embedded tags: mapping a service name to an activity, refreshing tags from
 * recognition fields with Update, checking the done box, and copying tags between documents.
 */
using System;
using Calbelia.Pen.Utils;
using Xunit;

namespace Calbelia.Pen.Document.Tests
{
	/// <summary>
	/// The editable embedded tags.
	/// </summary>
	public class TagsTests
	{
		[Fact]
		public void SetActivityFromService_MapsKnownNamesAndClearsUnknownOnes()
		{
			LEditableEmbeddedTags tags = new LDocument().EditableEmbeddedTags;
			tags.SetActivityFromService("todo");
			Assert.Equal(RuleConst.ActivityEnum.TASK, tags.Activity);
			tags.SetActivityFromService("calendar");
			Assert.Equal(RuleConst.ActivityEnum.CALENDAR, tags.Activity);
			// An unknown service name sets the activity to NONE.
			tags.SetActivityFromService("fax");
			Assert.Equal(RuleConst.ActivityEnum.NONE, tags.Activity);
		}

		[Fact]
		public void Update_RewritesOnlyWhatTheLastLayerInkedAndTheDoneBox()
		{
			LDocument doc = new LDocument();
			doc.Paper.Areas.Add("to", 0, 0, 1, 1, "text");
			doc.Paper.Areas.Add("subject", 0, 0, 1, 1, "text");
			doc.Paper.Areas.Add("done", 0, 0, 1, 1, "magicbox");
			TestFiles.SetField(doc, "to", "new-to");
			TestFiles.SetField(doc, "subject", "new-subject");
			TestFiles.AddInk(doc.Layers[doc.Layers.Add()], "to", 10);
			LLayer last = doc.Layers[doc.Layers.Add()];
			TestFiles.AddInk(last, "subject", 20);
			TestFiles.AddInk(last, "done", 30);
			// Stamps are set before Update: to gets 10 from the first layer, subject 20 and done
			// 30 from the last.
			doc.UpdateTimeStampsAfterChangingStrokes();
			LEditableEmbeddedTags tags = doc.EditableEmbeddedTags;
			tags.To = "old-to";
			tags.Subject = "old-subject";

			// Only fields inked in the last layer are rewritten, so To keeps its old value and
			// Done follows the inked done box.
			tags.Update(ref doc);

			Assert.Equal("new-subject", tags.Subject);
			Assert.Equal("old-to", tags.To);
			Assert.True(tags.Done);

			// Once another area's stamp (40) is later than done's 30, the done box no longer
			// counts as checked last.
			doc.Paper.Areas.Area("subject").Last = 40;
			Assert.False(LEditableEmbeddedTags.DoneIsCheckedLast(ref doc));
		}

		[Fact]
		public void Copy_CarriesEveryTagToAnotherDocument()
		{
			LEditableEmbeddedTags source = new LDocument().EditableEmbeddedTags;
			source.Activity = RuleConst.ActivityEnum.CALENDAR;
			source.Done = true;
			source.Subject = "meeting";
			source.Reminder = true;
			source.To = "ann";
			source.ToDoDueDate = new DateTime(2024, 2, 29);
			source.CalendarDate = new DateTime(2024, 3, 1);
			source.CalendarStartTime = new DateTime(1999, 9, 9, 9, 30, 59);
			source.CalendarEndTime = new DateTime(1999, 9, 9, 17, 5, 0);

			LEditableEmbeddedTags target = new LDocument().EditableEmbeddedTags;
			target.Copy(source);

			Assert.Equal(RuleConst.ActivityEnum.CALENDAR, target.Activity);
			Assert.True(target.Done);
			Assert.Equal("meeting", target.Subject);
			Assert.True(target.Reminder);
			Assert.Equal("ann", target.To);
			Assert.Equal(new DateTime(2024, 2, 29), target.ToDoDueDate);
			// The start and end times take their day from CalendarDate and drop the seconds:
			// 9:30:59 becomes 9:30.
			Assert.Equal(new DateTime(2024, 3, 1, 9, 30, 0), target.CalendarStartTime);
			Assert.Equal(new DateTime(2024, 3, 1, 17, 5, 0), target.CalendarEndTime);
		}
	}
}
