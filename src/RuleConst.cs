namespace Calbelia.Pen.Utils
{
	/// <summary>
	/// Enumerations of the rules applied to documents.
	/// </summary>
	public static class RuleConst
	{
		/// <summary>Actions recorded in a document's history.</summary>
		public enum ActionEnum
		{
			NONE,
			LAST
		}

		/// <summary>Outcome of a recorded action.</summary>
		public enum ActionStatusEnum
		{
			FAILURE,
			SUCCESS
		}

		/// <summary>Activities of a document, one bit per form.</summary>
		public enum ActivityEnum : uint
		{
			NONE = 0,
			EMAIL = 1,
			TASK = 2,
			CALENDAR = 4,
			LAST = EMAIL | TASK | CALENDAR
		}

		/// <summary>Marked status searched for; NONE filters neither.</summary>
		public enum StatusEnum
		{
			NONE,
			MARKED,
			NOT_MARKED
		}
	}
}
