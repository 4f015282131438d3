/*
 * Tests the paper part: splitting the dotted address into four numbers and packing it into one
 * long, adding and looking up areas by name or type, picking the last modified area, and custom
 * attributes on the paper and its areas.
 */
using System.Globalization;
using Calbelia.Pen.Utils;
using Xunit;

namespace Calbelia.Pen.Document.Tests
{
	/// <summary>
	/// The paper's identity, areas and custom attributes.
	/// </summary>
	public class PaperTests
	{
		[Fact]
		public void Identity_SplitsTheAddressIntoItsParts()
		{
			LPaperInfo paper = new LDocument().Paper;
			paper.Address = "1.2.3.4";
			paper.PenId = "pen-7";
			paper.CopyNumber = 5;
			paper.IoLocalGuid = "guid-7";
			Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { paper.Segment, paper.Shelf, paper.Book, paper.Page });
			// Each part below the segment takes three decimal digits: 1*10^9 + 2*10^6 + 3*10^3 + 4
			// = 1002003004.
			Assert.Equal(1002003004L, paper.NumAddress);
			Assert.Equal("pen-7", paper.PenId);
			Assert.Equal(5, paper.CopyNumber);
			Assert.Equal("guid-7", paper.IoLocalGuid);

			paper.Address = "3000000.1.2.3";
			// The segment is not limited to three digits: 3000000 shifted by 10^9 needs a long.
			Assert.Equal(3000000001002003L, paper.NumAddress);

			paper.Address = "1.2.3";
			// An address with three parts leaves all four numbers at -1.
			Assert.Equal(new[] { -1, -1, -1, -1 }, new[] { paper.Segment, paper.Shelf, paper.Book, paper.Page });
		}

		[Fact]
		public void Areas_AreAddedFoundAndSelectedByType()
		{
			LPaperInfo paper = new LDocument().Paper;
			// Add takes name, top, left, width, height and type text, and returns the new index.
			Assert.Equal(0, paper.Areas.Add("to", 10, 20, 1024, 768, "text"));
			Assert.Equal(1, paper.Areas.Add("done", 1, 2, 3, 4, "magicbox"));
			Assert.Equal(2, paper.Areas.Add("sketch", 5, 6, 7, 8, "drawing"));

			Assert.Equal(3, paper.Areas.Count);
			Assert.Equal(new[] { "to", "done", "sketch" }, paper.Areas.Names);
			Assert.Equal(new[] { "to", "done", "sketch" }, paper.GetAreas());
			Assert.Equal(new[] { "to" }, paper.GetAreas("text"));
			// Enum types match the lower-case type text, MagicBox to "magicbox".
			Assert.Equal(new[] { "done" }, paper.GetAreas(DocumentConst.AreaTypeEnum.MagicBox));
			Assert.Equal(new[] { "sketch" }, paper.GetAreas(DocumentConst.AreaTypeEnum.Drawing));
			Assert.Empty(paper.GetAreas(DocumentConst.AreaTypeEnum.CheckBox));

			LAreaInfo to = paper.Areas.Area("to");
			Assert.Equal(new[] { 10, 20, 1024, 768 }, new[] { to.Top, to.Left, to.Width, to.Height });
			Assert.Equal("text", to.Type);
			Assert.Equal("done", paper.Areas[1].Name);
			Assert.False(paper.Areas.Area("none").Exists());

			// The culture is switched only for this check and restored in finally so other tests
			// see the old one.
			CultureInfo before = CultureInfo.CurrentCulture;
			try
			{
				CultureInfo.CurrentCulture = new CultureInfo("en-US");
				Assert.Equal("1,024 x 768", to.GetSizeUsingRegionalOptions());
			}
			finally
			{
				CultureInfo.CurrentCulture = before;
			}
		}

		[Fact]
		public void GetLastModified_PicksTheLatestStampAboveZero()
		{
			LPaperInfo paper = new LDocument().Paper;
			paper.Areas.Add("a", 0, 0, 1, 1, "text");
			paper.Areas.Add("b", 0, 0, 1, 1, "text");
			paper.Areas.Add("c", 0, 0, 1, 1, "text");
			// With every Last still 0 no area counts as modified and the result is an empty
			// string.
			Assert.Equal("", paper.Areas.GetLastModified(paper.GetAreas()));

			paper.Areas.Area("a").Last = 5.5m;
			paper.Areas.Area("b").Last = 7.25m;
			paper.Areas.Area("c").Last = 6m;
			Assert.Equal("b", paper.Areas.GetLastModified(paper.GetAreas()));
			// Only the named areas compete: of a (5.5) and c (6), c wins.
			Assert.Equal("c", paper.Areas.GetLastModified(new[] { "a", "c" }));
		}

		[Fact]
		public void CustomAttributes_OnPaperAndArea_AreAddedAndFound()
		{
			LPaperInfo paper = new LDocument().Paper;
			Assert.False(paper.CustAttribs.Exists());
			Assert.Equal(0, paper.AddCustomAttribute("colour", "blue"));
			// A name with an apostrophe and double quotes is stored and found again unchanged.
			Assert.Equal(1, paper.AddCustomAttribute("it's \"odd\"", "yes"));
			Assert.Equal(2, paper.CustAttribs.Count);
			Assert.Equal(new[] { "colour", "it's \"odd\"" }, paper.CustAttribs.Names);
			Assert.Equal("blue", paper.CustAttribs.CustAttrib("colour").Value);
			Assert.Equal("yes", paper.CustAttribs.CustAttrib("it's \"odd\"").Value);
			Assert.Equal("colour", paper.CustAttribs[0].Name);
			Assert.False(paper.CustAttribs.CustAttrib("size").Exists());

			paper.Areas.Add("to", 0, 0, 1, 1, "text");
			LAreaInfo area = paper.Areas.Area("to");
			Assert.Equal(0, area.AddCustomAttribute("lang", "fr"));
			Assert.Equal(1, area.AddCustomAttribute("case", "lower"));
			Assert.Equal(2, area.CustAttribs.Count);
			Assert.Equal("lower", area.CustAttribs.CustAttrib("case").Value);
			Assert.True(area.CustAttribs[0].Exists());
		}
	}
}
