using System;
using Calbelia.Pen.Utils;

namespace Calbelia.Pen.Document
{
	/// <summary>
	/// Encapsulates a task ICR output.
	/// </summary>
	public class Task
	{
		private LDocument m_doc;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="doc">Document.</param>
		public Task(ref LDocument doc)
		{
			m_doc = doc;
		}

		/// <summary>
		/// Due date.
		/// </summary>
		public DateTime DueDate
		{
			get
			{
				DateTime dueDate;
				try
				{
					// The year field holds two digits relative to 2000, e.g. month 3, day 7, year
					// 14 gives 7 March 2014.
					int month = Convert.ToInt32(m_doc.Icr.Fields.Field("duemonth").Text, LResManager.InternalFormat);
					int day = Convert.ToInt32(m_doc.Icr.Fields.Field("dueday").Text, LResManager.InternalFormat);
					int year = Convert.ToInt32(m_doc.Icr.Fields.Field("dueyear").Text, LResManager.InternalFormat);
					dueDate = new DateTime(2000 + year, month, day);
				}
				catch (Exception)
				{
					// Any missing field, non-number or impossible date gives MinValue instead of
					// throwing.
					dueDate = DateTime.MinValue;
				}
				return dueDate;
			}
		}

		/// <summary>
		/// Returns true if and only due date changed.
		/// </summary>
		/// <returns>True if and only due date changed.</returns>
		internal bool DueDateChanged()
		{
			// Take the input form into account
			bool changed = false;
			// Only the most recent layer counts; earlier layers are ignored.
			int nLayers = m_doc.Layers.Count;
			if (nLayers > 0)
			{
				// Stops at the first of month, day and year that has strokes in the last layer.
				if (!changed)
				{
					LArea area = m_doc.Layers[nLayers - 1].Areas.Area("duemonth");
					if (area.Exists())
					{
						changed = area.Strokes.Count > 0;
					}
				}
				if (!changed)
				{
					LArea area = m_doc.Layers[nLayers - 1].Areas.Area("dueday");
					if (area.Exists())
					{
						changed = area.Strokes.Count > 0;
					}
				}
				if (!changed)
				{
					LArea area = m_doc.Layers[nLayers - 1].Areas.Area("dueyear");
					if (area.Exists())
					{
						changed = area.Strokes.Count > 0;
					}
				}
			}
			return changed;
		}

		/// <summary>
		/// Subject.
		/// </summary>
		public string Subject
		{
			get
			{
				return m_doc.Icr.Fields.Field("subject").Text;
			}
		}

		/// <summary>
		/// Returns true if and only subject changed.
		/// </summary>
		/// <returns>True if and only subject changed.</returns>
		internal bool SubjectChanged()
		{
			// Take the input form into account
			bool changed = false;
			int nLayers = m_doc.Layers.Count;
			if (nLayers > 0)
			{
				LArea area = m_doc.Layers[nLayers - 1].Areas.Area("subject");
				if (area.Exists())
				{
					changed = area.Strokes.Count > 0;
				}			
			}
			return changed;
		}

		/// <summary>
		/// Returns true if and only reminder field is checked.
		/// </summary>
		public bool ReminderIsChecked
		{
			get
			{
				// Checked when the latest stroke in the paper's reminder area starts after time 0;
				// with no strokes Last is 0.
				return ! m_doc.Paper.Areas.Area("reminder").Last.Equals(decimal.Zero);
			}
		}

		/// <summary>
		/// Returns true if and only reminder changed.
		/// </summary>
		/// <returns>True if and only reminder changed.</returns>
		internal bool ReminderChanged()
		{
			// Take the input form into account
			bool changed = false;
			int nLayers = m_doc.Layers.Count;
			if (nLayers > 0)
			{
				LArea area = m_doc.Layers[nLayers - 1].Areas.Area("reminder");
				if (area.Exists())
				{
					changed = area.Strokes.Count > 0;
				}
			}
			return changed;
		}
	}
}
