/*
 * Turns the handwriting recognised on a pen calendar form into an appointment: a date, start and
 * end times, a subject and a reminder flag. It also reports whether the newest layer of the
 * document has fresh strokes in those areas. Date parses the three start fields. StartTime and
 * EndTime both reuse that date and add their own hour, minute and am/pm marks. Every property
 * reads the held document each time it is called, so results follow the document's current state.
 * Failures come back as DateTime.MinValue rather than as exceptions.
 */
using System;
using Calbelia.Pen.Utils;


namespace Calbelia.Pen.Document {
	/// <summary>
	/// Summary description for Calendar.
	/// </summary>
	public class Calendar	{
		/// <summary>
		/// The document passed in is shared, not copied; every property below reads from it.
		/// </summary>
		LDocument m_doc;
		public Calendar(ref LDocument doc) {
			m_doc = doc;
		}

		public DateTime Date {
			get {
				try {
                    // Any missing or non-numeric field throws here, and the catch below turns that
                    // into DateTime.MinValue.
                    int month = Convert.ToInt32(m_doc.Icr.Fields.Field("startmonth").Text, LResManager.InternalFormat);
                    int day = Convert.ToInt32(m_doc.Icr.Fields.Field("startday").Text, LResManager.InternalFormat);
                    int year = Convert.ToInt32(m_doc.Icr.Fields.Field("startyear").Text, LResManager.InternalFormat);




                    // The year box holds a two-digit year, so "25" becomes 2025; month 13 or day
                    // 31 in a 30-day month makes the constructor throw, which also yields
                    // MinValue.
                    return new DateTime(2000 + year, month, day, 0, 0, 0, 0);
				}
				catch {
					// MinValue acts as the "no valid date" marker that StartTime and EndTime test
					// for.
					return DateTime.MinValue;
				}
			}
		}

		public DateTime StartTime {
			get {
				try {
					DateTime dt = Date;
					// An unreadable date falls back to 1/1/0001, so a valid time can still be
					// returned on that placeholder day.
					int month	= (dt == DateTime.MinValue) ? DateTime.MinValue.Month	: dt.Month;
					int day		= (dt == DateTime.MinValue) ? DateTime.MinValue.Day		: dt.Day;
					int year	= (dt == DateTime.MinValue) ? DateTime.MinValue.Year	: dt.Year;
					int hour	= Convert.ToInt32(m_doc.Icr.Fields.Field("starthour").Text, LResManager.InternalFormat);
					int minute	= Convert.ToInt32(m_doc.Icr.Fields.Field("startminute").Text, LResManager.InternalFormat);

					string[] names = { "startam", "startpm" };
					// The am/pm marks only apply when both boxes are on the paper; the more
					// recently marked box wins. A pm mark adds 12 only below 12, so 12 pm stays 12
					// and 3 pm becomes 15; an am mark turns 12 into 0.
					if (m_doc.Paper.Areas.Area(names[0]).Exists() && m_doc.Paper.Areas.Area(names[1]).Exists()) {
						string lastMarked = m_doc.Paper.Areas.GetLastModified(names);
						if (lastMarked == "startpm" && hour < 12)
							hour += 12;
						if (lastMarked == "startam" && hour == 12)
							hour = 0;
					}

					// An impossible time such as 25:70 resets to midnight instead of failing, so
					// the caller still gets the date.
					if (hour < 0 || hour > 23 || minute < 0 || minute > 59) {
						hour = DateTime.MinValue.Hour;
						minute = DateTime.MinValue.Minute;
					}

					return new DateTime(year, month, day, hour, minute, 0, 0);
				}
				catch (System.Exception ) {
					return DateTime.MinValue;
				}
			}
		}

		/// <summary>
		/// Mirrors StartTime but reads the end hour, end minute and end am/pm boxes; the day always
		/// comes from the start date fields.
		/// </summary>
		public DateTime EndTime {
			get {
				try {
					DateTime dt		= Date;
					int month		= (dt == DateTime.MinValue) ? DateTime.MinValue.Month	: dt.Month;
					int day			= (dt == DateTime.MinValue) ? DateTime.MinValue.Day		: dt.Day;
					int year		= (dt == DateTime.MinValue) ? DateTime.MinValue.Year	: dt.Year;
					int hour		= Convert.ToInt32(m_doc.Icr.Fields.Field("endhour").Text, LResManager.InternalFormat);
					int minute		= Convert.ToInt32(m_doc.Icr.Fields.Field("endminute").Text, LResManager.InternalFormat);

					string[] names = { "endam", "endpm" };
					if (m_doc.Paper.Areas.Area(names[0]).Exists() && m_doc.Paper.Areas.Area(names[1]).Exists()) {
						string lastMarked = m_doc.Paper.Areas.GetLastModified(names);
						if (lastMarked == "endpm" && hour < 12)
							hour += 12;
						if (lastMarked == "endam" && hour == 12)
							hour = 0;
					}

					if (hour < 0 || hour > 23 || minute < 0 || minute > 59) {
						hour = DateTime.MinValue.Hour;
						minute = DateTime.MinValue.Minute;
					}

					return new DateTime(year, month, day, hour, minute, 0, 0);
				}
				catch (System.Exception ) {
					return DateTime.MinValue;
				}
			}
		}

		/// <summary>
		/// Checks only the topmost layer, taken here as the latest additions, for ink in the start
		/// date, start time and end time boxes. It stops at the first area with strokes, returns
		/// false when there are no layers, and skips areas that are not on that layer.
		/// </summary>
		internal bool StartEndDateTimesChanged() {
			bool changed = false;

			int nLayers = m_doc.Layers.Count;
			if (nLayers > 0) {
				if (!changed) {
					LArea area = m_doc.Layers[nLayers-1].Areas.Area("startmonth");
					if (area.Exists()) changed = area.Strokes.Count > 0;
				}
				if (!changed) {
					LArea area = m_doc.Layers[nLayers-1].Areas.Area("startday");
					if (area.Exists()) changed = area.Strokes.Count > 0;
				}
				if (!changed) {
					LArea area = m_doc.Layers[nLayers-1].Areas.Area("startyear");
					if (area.Exists()) changed = area.Strokes.Count > 0;
				}
				if (!changed) {
					LArea area = m_doc.Layers[nLayers-1].Areas.Area("starthour");
					if (area.Exists()) changed = area.Strokes.Count > 0;
				}
				if (!changed) {
					LArea area = m_doc.Layers[nLayers-1].Areas.Area("startminute");
					if (area.Exists()) changed = area.Strokes.Count > 0;
				}
				if (!changed) {
					LArea area = m_doc.Layers[nLayers-1].Areas.Area("endhour");
					if (area.Exists()) changed = area.Strokes.Count > 0;
				}
				if (!changed) {
					LArea area = m_doc.Layers[nLayers-1].Areas.Area("endminute");
					if (area.Exists()) changed = area.Strokes.Count > 0;
				}
			}
			return changed;
		}

		public string Subject {
			get {
				// Returns the recognised text as is, with no trimming and no fallback.
				return m_doc.Icr.Fields.Field("subject").Text;
			}
		}

		/// <summary>
		/// True only when the topmost layer has strokes in the subject area, the same test as
		/// StartEndDateTimesChanged.
		/// </summary>
		internal bool SubjectChanged() {
			bool changed = false;

			int nLayers = m_doc.Layers.Count;
			if (nLayers > 0) {
				LArea area = m_doc.Layers[nLayers-1].Areas.Area("subject");
				if (area.Exists()) changed = area.Strokes.Count > 0;
			}
			return changed;
		}

		public bool ReminderIsChecked {
			get {
				// The box counts as checked when its most recent value is anything other than
				// decimal zero.
				return !m_doc.Paper.Areas.Area("reminder").Last.Equals(0m);
			}
		}

		/// <summary>
		/// True only when the topmost layer has ink in the reminder area.
		/// </summary>
		internal bool ReminderChanged() {
			bool changed = false;

			int nLayers = m_doc.Layers.Count;
			if (nLayers > 0) {
				LArea area = m_doc.Layers[nLayers-1].Areas.Area("reminder");
				if (area.Exists()) changed = area.Strokes.Count > 0;
			}
			return changed;
		}

	}

}
