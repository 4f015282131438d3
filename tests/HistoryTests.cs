/*
 * Checks that the history keeps the three times it is given and that its action list holds at most
 * five entries, dropping the oldest.
 */
using System;
using Calbelia.Pen.Utils;
using Xunit;

namespace Calbelia.Pen.Document.Tests
{
	/// <summary>
	/// The history's times and its last five actions.
	/// </summary>
	public class HistoryTests
	{
		[Fact]
		public void History_KeepsItsTimesAndTheLastFiveActions()
		{
			LHistory history = new LDocument().History;
			DateTime t = new DateTime(2024, 5, 6, 7, 8, 9);
			history.LastSynchronized = t;
			history.Created = t.AddDays(-2);
			history.LastModified = t.AddDays(1);
			Assert.Equal(t, history.LastSynchronized);
			Assert.Equal(t.AddDays(-2), history.Created);
			Assert.Equal(t.AddDays(1), history.LastModified);

			// Add returns the index of the new action.
			for (int i = 0; i < 5; i++)
				Assert.Equal(i, history.Actions.Add(t.AddMinutes(i), RuleConst.ActionEnum.NONE, RuleConst.ActionStatusEnum.FAILURE, false));
			// The sixth action pushes out the first: Add returns index 4, the count stays 5 and
			// entry 0 is now the minute-1 action.
			Assert.Equal(4, history.Actions.Add(t.AddMinutes(5), RuleConst.ActionEnum.LAST, RuleConst.ActionStatusEnum.SUCCESS, true));

			Assert.Equal(5, history.Actions.Count);
			Assert.Equal(t.AddMinutes(1), history.Actions[0].Time);
			LAction last = history.Actions[4];
			Assert.Equal(t.AddMinutes(5), last.Time);
			Assert.Equal(RuleConst.ActionEnum.LAST, last.Id);
			Assert.Equal(RuleConst.ActionStatusEnum.SUCCESS, last.Status);
			Assert.True(last.Auto);
		}
	}
}
