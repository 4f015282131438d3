/*
 * Tests LDocument.Search over a folder tree. Save writes a document with the given tags, creating
 * its folder first; Find leaves the upper download and creation bounds and the lower modification
 * bound open, and passes the same text to both text filters.
 */
using System;
using System.IO;
using Calbelia.Pen.Utils;
using Xunit;

namespace Calbelia.Pen.Document.Tests
{
	/// <summary>
	/// Searching saved documents in a folder tree.
	/// </summary>
	public class SearchTests
	{
		private static LDocument Save(string dir, string name, RuleConst.ActivityEnum activity, string subject, string to)
		{
			Directory.CreateDirectory(dir);
			LDocument doc = new LDocument();
			doc.EditableEmbeddedTags.Activity = activity;
			doc.EditableEmbeddedTags.Subject = subject;
			doc.EditableEmbeddedTags.To = to;
			doc.Save(Path.Combine(dir, name));
			return doc;
		}

		private static string[] Find(string dir, RuleConst.ActivityEnum activities, string text, RuleConst.StatusEnum status,
			DateTime minDownload, DateTime minCreation, DateTime maxModification, string penId)
		{
			return LDocument.Search(dir, "*.doc", (uint)activities, text, text, status,
				minDownload, DateTime.MaxValue, minCreation, DateTime.MaxValue, DateTime.MinValue, maxModification, penId);
		}

		[Fact]
		public void Search_FindsTheMatchingFileInTheTree()
		{
			string root = TestFiles.NewFolder();
			Save(Path.Combine(root, "a", "b"), "match.doc", RuleConst.ActivityEnum.EMAIL, "Team LUNCH", "ann");
			Save(Path.Combine(root, "a"), "recipient.doc", RuleConst.ActivityEnum.EMAIL, "other", "lunch-club@example.com");
			Save(root, "other.doc", RuleConst.ActivityEnum.EMAIL, "report", "bob");
			Save(root, "task.doc", RuleConst.ActivityEnum.TASK, "lunch", "ann");
			Save(root, "match.txt", RuleConst.ActivityEnum.EMAIL, "lunch", "ann");

			// Expected: the subject match in a/b with case ignored and the recipient match in a;
			// other.doc matches no text, task.doc has the wrong activity and match.txt fails the
			// *.doc pattern.
			string[] found = Find(root, RuleConst.ActivityEnum.EMAIL, "lunch", RuleConst.StatusEnum.NONE,
				DateTime.MinValue, DateTime.MinValue, DateTime.MaxValue, "");

			// Sorted so the check does not depend on the order of results.
			Array.Sort(found);
			Assert.Equal(new[] { Path.Combine(root, "a", "b", "match.doc"), Path.Combine(root, "a", "recipient.doc") }, found);
		}

		[Fact]
		public void Search_LeavesOutDocumentsOutsideTheStatusDatesAndPenId()
		{
			string root = TestFiles.NewFolder();
			DateTime t = new DateTime(2024, 6, 1, 12, 0, 0);
			// Saved once, then changed and saved again to the same file.
			LDocument doc = Save(root, "hit.doc", RuleConst.ActivityEnum.NONE, "", "");
			doc.Paper.PenId = "pen-1";
			doc.EditableEmbeddedTags.Done = true;
			doc.History.LastSynchronized = t;
			doc.History.Created = t;
			doc.History.LastModified = t;
			doc.Save();
			string hit = Path.Combine(root, "hit.doc");
			// LAST sets all three activity bits; the document with activity NONE is still found
			// under it.
			RuleConst.ActivityEnum all = RuleConst.ActivityEnum.LAST;

			// Bounds are inclusive: times equal to t still match, and Done counts as marked.
			Assert.Equal(new[] { hit }, Find(root, all, "", RuleConst.StatusEnum.MARKED, t, t, t, "pen-1"));
			Assert.Empty(Find(root, all, "", RuleConst.StatusEnum.NOT_MARKED, t, t, t, "pen-1"));
			// Each following search moves one bound a second past t or changes the pen id, and
			// finds nothing.
			Assert.Empty(Find(root, all, "", RuleConst.StatusEnum.NONE, t.AddSeconds(1), t, t, "pen-1"));
			Assert.Empty(Find(root, all, "", RuleConst.StatusEnum.NONE, t, t.AddSeconds(1), t, "pen-1"));
			Assert.Empty(Find(root, all, "", RuleConst.StatusEnum.NONE, t, t, t.AddSeconds(-1), "pen-1"));
			Assert.Empty(Find(root, all, "", RuleConst.StatusEnum.NONE, t, t, t, "pen-2"));
		}
	}
}
