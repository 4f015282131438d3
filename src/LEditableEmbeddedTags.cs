/*
 * Reads and writes a fixed set of child nodes under one path in a shared Tree: activity, done
 * flag, subject, reminder, recipient, due date, and the calendar date and times. Every value is
 * stored as text in LResManager.InternalFormat. Getters that parse swallow failures and fall back
 * to 0, false, DateTime.MinValue or the calendar date. Update pulls values from a document through
 * Email, Task and Calendar and overwrites only the fields those helpers report as changed. Init
 * creates the nine child nodes that the properties address.
 */
using System;

namespace Calbelia.Pen.Document
{
	/// <summary>Embedded informations of a Non-Anoto Service document.
	/// </summary>
	/// <remarks>Embedded. This class implies that the document is already built : 
	/// the activity has to be known to build. This class can read and modify embedded 
	/// information to reflect the information embedded on the document on paper.
	/// </remarks>
	public sealed class LEditableEmbeddedTags : Base
	{
		/// <summary>
		/// Each property builds its node path as m_path plus "/" plus one of these names, and Init
		/// creates one element per name.
		/// </summary>
		internal const string ACTIVITY_SUBPATH			= "Activity";
		internal const string DONE_SUBPATH				= "Done";
		internal const string SUBJECT_SUBPATH			= "Subject";
		internal const string REMINDER_SUBPATH			= "Reminder";
		internal const string TO_SUBPATH				= "To";
		internal const string TO_DO_DUE_DATE_SUBPATH	= "ToDoDueDate";
		internal const string CALENDAR_DATE_SUBPATH		= "CalendarDate";
		internal const string CALENDAR_START_TIME_SUBPATH		= "CalendarStartTime";
		internal const string CALENDAR_END_TIME_SUBPATH		= "CalendarEndTime";

		#region constructor
		/// <summary>LEditableEmbeddedInfo Constructor.
		/// </summary>
		/// <param name="tree">See <see cref="Tree"/></param>
		/// <param name="path">Local XPath to the LEditableEmbeddedInfo node</param>
		public LEditableEmbeddedTags(ref Tree tree, string path) : base (ref tree, path)
		{
		}
		#endregion

		#region Activity
		/// <summary>Activity</summary>
		/// <remarks>Property, equivalent to the CoreAttribute.ActivityAttribute flag.</remarks>
		public Calbelia.Pen.Utils.RuleConst.ActivityEnum Activity
		{
			get 
			{
				Calbelia.Pen.Utils.RuleConst.ActivityEnum activity = 0;
				string node = m_path+"/"+ACTIVITY_SUBPATH; 
				try
				{
					// The activity is stored as unsigned number text, so "3" reads back as
					// (ActivityEnum)3, while an empty or non-numeric node leaves activity at 0
					// because the exception is swallowed.
					activity = (Calbelia.Pen.Utils.RuleConst.ActivityEnum) Convert.ToUInt32(m_tree.GetNodeText(node), Calbelia.Pen.Utils.LResManager.InternalFormat);
				}
				catch {}
				return activity;
			}
			set
			{
				string node = m_path+"/"+ACTIVITY_SUBPATH; 
				// The enum is written as its UInt32 value so that the getter's Convert.ToUInt32
				// can read it back.
				m_tree.SetNodeText(node, Convert.ToUInt32(value, Calbelia.Pen.Utils.LResManager.InternalFormat).ToString(Calbelia.Pen.Utils.LResManager.InternalFormat));
			}
		}
		#endregion
		#region Done
		/// <summary>Done</summary>
		/// <remarks>Property, equivalent to the CoreAttribute.DoneAttribute flag.</remarks>
		public bool Done
		{
			get 
			{
				bool done = false;
				try
				{ 
					string node = m_path+"/"+DONE_SUBPATH; 
					// bool.ToString in the setter writes text that Convert.ToBoolean accepts; any
					// other text, including an empty node, leaves done false.
					done = Convert.ToBoolean(m_tree.GetNodeText(node), Calbelia.Pen.Utils.LResManager.InternalFormat);
				}
				catch {}
				return done;
			}
			set
			{
				string node = m_path+"/"+DONE_SUBPATH; 
				m_tree.SetNodeText(node, value.ToString(Calbelia.Pen.Utils.LResManager.InternalFormat));
			}
		}
		#endregion
		#region Subject
		/// <summary>Email subject</summary>
		public string Subject
		{
			get 
			{
				string node = m_path+"/"+SUBJECT_SUBPATH; 
				return m_tree.GetNodeText(node);
			}
			set
			{
				string node = m_path+"/"+SUBJECT_SUBPATH; 
				m_tree.SetNodeText(node, value);
			}
		}
		#endregion
		#region Reminder
		/// <summary> Reminder Box Checked/Not-Checked </summary>
		public bool Reminder
		{
			get 
			{
				bool reminder = false;
				try 
				{
					string node = m_path+"/"+REMINDER_SUBPATH; 
					reminder = Convert.ToBoolean(m_tree.GetNodeText(node), Calbelia.Pen.Utils.LResManager.InternalFormat);
				}
				catch {}
				return reminder;
			}
			set
			{
				string node = m_path+"/"+REMINDER_SUBPATH; 
				m_tree.SetNodeText(node, value.ToString(Calbelia.Pen.Utils.LResManager.InternalFormat));
			}
		}
		#endregion
		#region To
		/// <summary>Email to address</summary>
		public string To
		{
			get 
			{
				string node = m_path+"/"+TO_SUBPATH; 
				return m_tree.GetNodeText(node);
			}
			set
			{
				string node = m_path+"/"+TO_SUBPATH; 
				m_tree.SetNodeText(node, value);
			}
		}
		#endregion
		#region ToDoDueDate
		/// <summary>ToDo due date</summary>
		public DateTime ToDoDueDate
		{
			get
			{
				string node = m_path+"/"+TO_DO_DUE_DATE_SUBPATH;
				DateTime toDoDueDate = DateTime.MinValue;
				try 
				{ 
					// The "d" short date pattern of InternalFormat is used for both reading and
					// writing, so a value written by the setter parses back, and any other text
					// gives DateTime.MinValue.
					toDoDueDate = DateTime.ParseExact(m_tree.GetNodeText(node), "d", Calbelia.Pen.Utils.LResManager.InternalFormat);
				}
				catch {}
				return toDoDueDate;
			}
			set
			{
				string node = m_path+"/"+TO_DO_DUE_DATE_SUBPATH;
				m_tree.SetNodeText(node, value.ToString("d", Calbelia.Pen.Utils.LResManager.InternalFormat));
			}
		}
		#endregion
		#region CalendarDate
		/// <summary>Calendar event date</summary>
		public DateTime CalendarDate
		{
			get
			{
				string node = m_path+"/"+CALENDAR_DATE_SUBPATH;
				DateTime calendarDate = DateTime.MinValue;
				try 
				{ 
					calendarDate = DateTime.ParseExact(m_tree.GetNodeText(node), "d", Calbelia.Pen.Utils.LResManager.InternalFormat);
				}
				catch {}
				return calendarDate;
			}
			set
			{
				string node = m_path+"/"+CALENDAR_DATE_SUBPATH;
				m_tree.SetNodeText(node, value.ToString("d", Calbelia.Pen.Utils.LResManager.InternalFormat));
			}
		}
		#endregion
		#region CalendarStartTime
		/// <summary>Calendar start time</summary>
		public DateTime CalendarStartTime
		{
			get
			{
				string node = m_path+"/"+CALENDAR_START_TIME_SUBPATH;
				// The day comes from CalendarDate, and only the hour and minute come from this
				// node, with seconds forced to 0; for example, a date D and time text parsed as
				// 14:30 give D at 14:30:00.
				DateTime date = this.CalendarDate;
				DateTime calendarStartTime = date;
				try 
				{ 
					DateTime time = DateTime.ParseExact(m_tree.GetNodeText(node), "t", Calbelia.Pen.Utils.LResManager.InternalFormat);
					calendarStartTime = new DateTime (date.Year, date.Month, date.Day, time.Hour, time.Minute, 0);
				}
				catch {}
				return calendarStartTime;
			}
			set
			{
				string node = m_path+"/"+CALENDAR_START_TIME_SUBPATH;
				// Only the "t" time text is stored, and the date part of value is dropped, so
				// CalendarDate must be set separately, as Update does.
				m_tree.SetNodeText(node, value.ToString("t", Calbelia.Pen.Utils.LResManager.InternalFormat));
			}
		}
		#endregion
		#region CalendarEndTime
		/// <summary>Calendar end time</summary>
		public DateTime CalendarEndTime
		{
			get
			{
				string node = m_path+"/"+CALENDAR_END_TIME_SUBPATH;
				DateTime date = this.CalendarDate;
				DateTime calendarEndTime = date;
				try 
				{ 
					DateTime time = DateTime.ParseExact(m_tree.GetNodeText(node), "t", Calbelia.Pen.Utils.LResManager.InternalFormat);
					// This builds the end time in the same way as CalendarStartTime, with the day
					// taken from CalendarDate.
					calendarEndTime = new DateTime (date.Year, date.Month, date.Day, time.Hour, time.Minute, 0);
				}
				catch (Exception) {}
				return calendarEndTime;
			}
			set
			{
				string node = m_path+"/"+CALENDAR_END_TIME_SUBPATH;
				m_tree.SetNodeText(node, value.ToString("t", Calbelia.Pen.Utils.LResManager.InternalFormat));
			}
		}
		#endregion

		#region RUN-TIME METHODS
		/// <summary>Sets the Activity member according the the string name of the activity (provided by the Terminal at runtime).
		/// </summary>
		/// <param name="anotoServiceName"><see cref="Utils.DocumentConst.Service.m_anotoService"> constant</see></param> 
		public void SetActivityFromService(string anotoServiceName)
		{
			// An unknown service name stores activity 0, and when several entries match, the break
			// keeps the first one.
			Calbelia.Pen.Utils.RuleConst.ActivityEnum activity = 0;
			foreach (Calbelia.Pen.Utils.DocumentConst.Service service in Calbelia.Pen.Utils.DocumentConst.Services)
			{
				if (service.m_anotoService == anotoServiceName)
				{
					activity = service.m_calbeliaActivity;
					break;
				}
			}
			this.Activity = activity;
		}
		#endregion
		#region UPDATE
		/// <summary>Update embedded information from the Icr</summary>
		/// <remarks>This method works with information read from the document to update embedded info.
		/// </remarks>
		public void Update(ref LDocument doc)
		{
			// Done is recomputed on every Update from the most recently modified paper area,
			// independent of the layers checked below.
			this.Done = DoneIsCheckedLast(ref doc);

			Email email = new Email(ref doc);
			// Subject and To are copied only when the last layer has strokes in their areas, so
			// values stored earlier survive an Update without new writing there.
			if (email.SubjectChanged())
				this.Subject = email.Subject;
			if (email.ToChanged())
				this.To = email.To;

			Task task = new Task(ref doc);
			if (task.DueDateChanged())
				this.ToDoDueDate = task.DueDate;
			if (task.ReminderChanged())
				this.Reminder = task.ReminderIsChecked;
			
			Calendar calendar = new Calendar(ref doc);
			// A single check drives all three writes, so the date, start time and end time are
			// replaced together.
			if (calendar.StartEndDateTimesChanged())
			{
				this.CalendarDate = calendar.Date;
				this.CalendarStartTime = calendar.StartTime;
				this.CalendarEndTime = calendar.EndTime;
			}
		}
		#endregion
		#region copy business methods and properties

		private String XmlTree
		{
			get { return m_tree.GetXml(m_path); }
			set { m_tree.SetXml(m_path, value); }
		}

		public void Copy(LEditableEmbeddedTags docInfo)
		{
			// The whole subtree under m_path is replaced with the other instance's subtree XML,
			// which this code reads through the private XmlTree property of the other instance.
			m_tree.SetXml(m_path, docInfo.XmlTree);
		}
		#endregion
		#region Static Methods
		/// <summary>Check if last checkbox has been checked</summary>
		/// <param name="doc">See <see cref="LDocument"/></param>
		public static bool DoneIsCheckedLast(ref LDocument doc)
		{
			bool done = false;
			// GetLastModified chooses one name from all the paper's areas, and done becomes true
			// only when that area's type is exactly "magicbox".
			string areaName = doc.Paper.Areas.GetLastModified(doc.Paper.GetAreas());
			if (doc.Paper.Areas.Area(areaName).Type == "magicbox") done = true;
			return done;
		}
		#endregion

		/// <summary>Initialize LEditableEmbeddedInfo 
		/// Sets the folowing subnodes :
		/// Activity, Done, Subject, Reminder, To, ToDoDueDate, CalendarDate, CalendarStartTime, CalendarEndTime
		/// </summary>
		internal override void Init()
		{
			// Each constant gets its own element under m_path, so every property getter and setter
			// has a node to address.
			m_tree.CreateElement(m_path, ACTIVITY_SUBPATH);
			m_tree.CreateElement(m_path, DONE_SUBPATH);
			m_tree.CreateElement(m_path, SUBJECT_SUBPATH);
			m_tree.CreateElement(m_path, REMINDER_SUBPATH);
			m_tree.CreateElement(m_path, TO_SUBPATH);
			m_tree.CreateElement(m_path, TO_DO_DUE_DATE_SUBPATH);
			m_tree.CreateElement(m_path, CALENDAR_DATE_SUBPATH);
			m_tree.CreateElement(m_path, CALENDAR_START_TIME_SUBPATH);
			m_tree.CreateElement(m_path, CALENDAR_END_TIME_SUBPATH);
		}
	}
}
