using System;
using System.IO;
using System.Text;
using System.Xml;

using Calbelia.Pen.Utils;

namespace Calbelia.Pen.Document
{
	/// <summary>
	/// Summary description for AreaWriter.
	/// </summary>
	public sealed class AreaWriter
	{
		XmlTextWriter		m_areaWriter = null;
		string m_areaName = string.Empty;
		MemoryStream		m_memStream = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="AreaWriter"/> class.
		/// </summary>
		/// <param name="areaName">Name of the area.</param>
		public AreaWriter(string areaName)
		{
			m_memStream = new MemoryStream();
			m_areaWriter = new XmlTextWriter(m_memStream, Encoding.UTF8);
			m_areaName = areaName;
			WriteStart();
		}

		/// <summary>
		/// Writes the start.
		/// </summary>
		private void WriteStart()
		{
			m_areaWriter.WriteStartDocument(true);
			// The wrapper element and its name attribute are dropped later in Add; only the
			// Strokes part is kept.
			m_areaWriter.WriteStartElement("Areas");
			m_areaWriter.WriteAttributeString("name", m_areaName);
			// Strokes stays open so AddStroke calls can append Stroke elements until Add closes
			// it.
			m_areaWriter.WriteStartElement("Strokes");
		}

		/// <summary>
		/// Writes the end.
		/// </summary>
		private void WriteEnd()
		{
			m_areaWriter.WriteEndElement();
			m_areaWriter.WriteEndElement();
			m_areaWriter.WriteEndDocument();
		}

		/// <summary>
		/// Adds the stroke.
		/// </summary>
		/// <param name="duration">The duration.</param>
		/// <param name="startS">The start S.</param>
		/// <param name="startMS">The start MS.</param>
		/// <param name="xCoords">The x coords.</param>
		/// <param name="yCoords">The y coords.</param>
		/// <param name="forces">The forces.</param>
		public void AddStroke(int duration, int startS, int startMS,
			float[] xCoords, float[] yCoords, byte[] forces)
		{
			int i = 0;
			WriteStartStroke();
			m_areaWriter.WriteStartElement("StartS");
			m_areaWriter.WriteString(Convert.ToString(startS, LResManager.InternalFormat));
			m_areaWriter.WriteEndElement();
			m_areaWriter.WriteStartElement("StartMS");
			m_areaWriter.WriteString(Convert.ToString(startMS, LResManager.InternalFormat));
			m_areaWriter.WriteEndElement();
			m_areaWriter.WriteStartElement("Dur");
			m_areaWriter.WriteString(Convert.ToString(duration, LResManager.InternalFormat));
			m_areaWriter.WriteEndElement();
			
			m_areaWriter.WriteStartElement("F");
			// Values are written space-separated with no trailing space, so 3 values give "a b c"
			// and zero values an empty element.
			for (i = 0; i < (forces.Length - 1); i++)
			{
				m_areaWriter.WriteString(Convert.ToString(forces[i], LResManager.InternalFormat));
				m_areaWriter.WriteString(' '.ToString());
			}
			if (forces.Length > 0)
			{
				m_areaWriter.WriteString(Convert.ToString(forces[forces.Length - 1], LResManager.InternalFormat));
			}
			m_areaWriter.WriteEndElement();
			
			m_areaWriter.WriteStartElement("X");
			for (i = 0; i < (xCoords.Length - 1); i++)
			{
				m_areaWriter.WriteString(Convert.ToString(xCoords[i], LResManager.InternalFormat));
				m_areaWriter.WriteString(' '.ToString());
			}
			if (xCoords.Length > 0)
			{
				m_areaWriter.WriteString(Convert.ToString(xCoords[xCoords.Length - 1], LResManager.InternalFormat));
			}
			m_areaWriter.WriteEndElement();

			m_areaWriter.WriteStartElement("Y");
			for (i = 0; i < (yCoords.Length - 1); i++)
			{
				m_areaWriter.WriteString(Convert.ToString(yCoords[i], LResManager.InternalFormat));
				m_areaWriter.WriteString(' '.ToString());
			}
			if (yCoords.Length > 0)
			{
				m_areaWriter.WriteString(Convert.ToString(yCoords[yCoords.Length - 1], LResManager.InternalFormat));
			}
			m_areaWriter.WriteEndElement();
			WriteEndStroke();
		}
		/// <summary>
		/// Writes the start stroke.
		/// </summary>
		private void WriteStartStroke()
		{
			m_areaWriter.WriteStartElement("Stroke");
		}
		/// <summary>
		/// Writes the end stroke.
		/// </summary>
		private void WriteEndStroke()
		{
			m_areaWriter.WriteEndElement();
		}

		/// <summary>
		/// Adds the specified layer.
		/// </summary>
		/// <param name="layer">The layer.</param>
		/// <returns></returns>
		public int Add(LLayer layer)
		{
			// The area is created with the writer's name before its strokes are stored.
			int index = layer.Areas.Add(m_areaName);
			if (index >= 0)
			{
				try
				{
					// Closes Strokes, the wrapper and the document so the buffer holds well-formed
					// XML.
					this.WriteEnd();
					m_areaWriter.Flush();
					m_memStream.Position = 0;
					string strAreaTemp;
					StreamReader strmReader = new StreamReader(m_memStream, Encoding.UTF8);
					strAreaTemp = strmReader.ReadToEnd();

					// The first "<Strokes" and the last "Strokes" mark the open and close tags, so a
					// name holding "Strokes" is passed over; the substring between them, prefixed
					// with "<" and suffixed with "Strokes>", rebuilds just the Strokes element.
					int startingIndex = strAreaTemp.IndexOf("<Strokes") + 1;
					int endingIndex = strAreaTemp.LastIndexOf("Strokes");
					if (startingIndex != endingIndex)
					{
						strAreaTemp = String.Format("<{0}{1}>", strAreaTemp.Substring(startingIndex, (endingIndex - startingIndex)), "Strokes");
					}
					else
					{
						// When both finds agree the writer produced a self-closed Strokes, so an
						// empty element is stored.
						strAreaTemp = String.Format("<{0}/>", "Strokes");
					}
					// The writer is closed here, so Add can be used only once per instance and
					// AddStroke fails afterwards.
					m_areaWriter.Close();

					m_areaWriter = null;
					layer.Areas[index].XmlTree = strAreaTemp;
				}
				catch
				{
					index = -1;
				}
			}

			// -1 tells that the area could not be added or its strokes could not be stored.
			return index;
		}
	}
}
