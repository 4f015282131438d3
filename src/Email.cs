/*
 * Exposes the recognized text of the email fields (to, subject, to2, cc, bcc) by looking each
 * field up by name in the document's Icr fields on every read. ToChanged and SubjectChanged report
 * whether the newest layer has strokes in the named area, and return false when there are no
 * layers or no such area.
 */
namespace Calbelia.Pen.Document
{
	/// <summary>
	/// Email information retrieved from the doc, specific to Email.
	/// </summary>
	public class Email
	{
		private LDocument m_doc;

		public Email(ref LDocument doc)
		{
			m_doc = doc; 
		}
		public string To
		{
			get {return m_doc.Icr.Fields.Field("to").Text;}
		}
		internal bool ToChanged()
		{
			bool changed = false;
			
			int nLayers = m_doc.Layers.Count;
			if (nLayers > 0)
			{
				// Only the last layer is checked, so strokes in earlier layers never mark the
				// field as changed.
				LArea area = m_doc.Layers[nLayers-1].Areas.Area("to");
				if (area.Exists())
				{
					changed = (area.Strokes.Count > 0);
				}
			}
			return changed;
		}
		public string Subject
		{
			get {return m_doc.Icr.Fields.Field("subject").Text;}
		}
		internal bool SubjectChanged()
		{
			bool changed = false;
			int nLayers = m_doc.Layers.Count;
			if (nLayers > 0)
			{
				LArea area = m_doc.Layers[nLayers-1].Areas.Area("subject");
				if (area.Exists())
				{
					changed = (area.Strokes.Count > 0);
				}
			}
			return changed;
		}
		public string To2
		{
			get {return m_doc.Icr.Fields.Field("to2").Text;}
		}
		public string Cc
		{
			get {return m_doc.Icr.Fields.Field("cc").Text;}
		}
		public string Bcc
		{
			get {return m_doc.Icr.Fields.Field("bcc").Text;}
		}
	}
}
