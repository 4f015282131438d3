/*
 * Streams the strokes of one area out of its XML text, returning one stroke per ReadStroke call.
 * The constructor copies the area's XML into a memory stream and opens a forward-only reader on
 * it. ReadStroke advances that same reader, so each call resumes where the last one stopped, and
 * the Strokes flag held in the object carries over between calls. A stroke whose X, Y and F lists
 * differ in length comes back with the default values. Reaching the Strokes end tag closes
 * everything, and after that every call returns false.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

using Calbelia.Pen.Utils;

namespace Calbelia.Pen.Document
{
	/// <summary>
	/// Summary description for AreaReader.
	/// </summary>
	public sealed class AreaReader
	{
		/// <summary>
		/// Forward-only reader that all ReadStroke calls share; it is null once Close has run,
		/// which makes ReadStroke return false at once.
		/// </summary>
		XmlTextReader		m_areaReader = null;
		/// <summary>
		/// Kept so that Close can close it; it wrote the XML text into m_memStream.
		/// </summary>
		StreamWriter		m_areaWriter = null;
		MemoryStream		m_memStream = null;
		/// <summary>
		/// True between the Strokes start and end tags; it is a field because one stroke list spans
		/// many ReadStroke calls, while the per-stroke flag is local.
		/// </summary>
		bool m_isInStrokeListSubTree = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="AreaReader"/> class.
		/// </summary>
		/// <param name="area">The area.</param>
		public AreaReader(LArea area)
		{
			string strInXMLArea = area.XmlTree;

			// The string is encoded as UTF-8 bytes so that XmlTextReader can parse it from a
			// stream.
			m_memStream = new MemoryStream();
			m_areaWriter = new StreamWriter(m_memStream, Encoding.UTF8);
			m_areaWriter.Write(strInXMLArea);
			m_areaWriter.Flush();

			// Rewind after writing; otherwise the reader would start at the end of the stream and
			// see no content.
			m_memStream.Position = 0;
			m_areaReader = new XmlTextReader(m_memStream);
			// No resolver, so external references in the text are not fetched.
			m_areaReader.XmlResolver = null;
			// Whitespace nodes are skipped, so the name switch below meets only markup and text.
			m_areaReader.WhitespaceHandling = WhitespaceHandling.None;
		}
		/// <summary>
		/// Reads the stroke.
		/// </summary>
		/// <param name="duration">The duration.</param>
		/// <param name="startS">The start S.</param>
		/// <param name="startMS">The start MS.</param>
		/// <param name="xCoords">The x coords.</param>
		/// <param name="yCoords">The y coords.</param>
		/// <param name="forces">The forces.</param>
		/// <returns></returns>
		public bool ReadStroke(out int duration, out int startS, out int startMS,
			out float[] xCoords, out float[] yCoords, out byte[] forces)
		{
			// The outputs start at -1 and empty arrays, the same values InitializeDefaultValues
			// sets, so any early exit hands those back.
			bool retVal = false;
			bool isInStrokeSubTree = false;
			duration = -1;
			startS = -1;
			startMS = -1;
			xCoords = new float[0];
			yCoords = new float[0];
			forces = new byte[0];

			if (m_areaReader != null)
			{
				try
				{
					while (m_areaReader.Read())
					{
						// Start and end tags share a name, so NodeType tells them apart; nodes
						// with any other name fall through and are skipped.
						switch(m_areaReader.Name)
						{
							case "Strokes":
								if (m_areaReader.NodeType == XmlNodeType.Element)
								{
									m_isInStrokeListSubTree = true;
								}
								else if(m_areaReader.NodeType == XmlNodeType.EndElement)
								{
									m_isInStrokeListSubTree = false;
									// The list is done, so the reader and streams are released;
									// retVal is still false here, because a finished stroke would
									// already have returned.
									Close(); //we're finished
									if (xCoords.Length != yCoords.Length ||
										xCoords.Length != forces.Length)
									{
										InitializeDefaultValues(out duration, out startS, out startMS,
											out xCoords, out yCoords, out forces);
									}

									return retVal;
								}
								break;
							case "Stroke":
								// Stroke tags outside a Strokes element are ignored, and so are
								// the fields inside them.
								if (m_isInStrokeListSubTree)
								{
									if (m_areaReader.NodeType == XmlNodeType.Element)
									{
										isInStrokeSubTree = true;
									}
									else if (m_areaReader.NodeType == XmlNodeType.EndElement)
										//finished reading a stroke
									{
										isInStrokeSubTree = false;
										// A complete stroke: returning true now lets the next call
										// resume after this end tag.
										retVal = true;
										if (xCoords.Length != yCoords.Length ||
											xCoords.Length != forces.Length)
										{
											InitializeDefaultValues(out duration, out startS, out startMS,
												out xCoords, out yCoords, out forces);
										}

										return retVal;
									}
								}
								break;
							case "Dur":
								if (isInStrokeSubTree)
								{
									// ReadString takes the element's text; a value that does not
									// parse as an int throws FormatException, which is handled
									// below.
									duration = Convert.ToInt32(m_areaReader.ReadString(), LResManager.InternalFormat);
								}
								break;
							case "StartS":
								if (isInStrokeSubTree)
								{
									startS = Convert.ToInt32(m_areaReader.ReadString(), LResManager.InternalFormat);
								}
								break;
							case "StartMS":
								if (isInStrokeSubTree)
								{
									startMS = Convert.ToInt32(m_areaReader.ReadString(), LResManager.InternalFormat);
								}
								break;
							case "X":
								if (isInStrokeSubTree)
								{
									string strCoords = m_areaReader.ReadString();
									// Empty text keeps the empty array, because Split would give
									// one empty string, which Convert.ToSingle rejects.
									if (strCoords.Length > 0)
									{
										// Values are separated by single spaces; for example "1.5
										// 2 3" gives three floats. Two spaces in a row produce an
										// empty item and so a FormatException.
										string[] strCoordArray = strCoords.Split(' ');
										xCoords = new float[strCoordArray.Length];
										int i = 0;
										foreach(string str in strCoordArray)
										{
											xCoords[i++] = Convert.ToSingle(str, LResManager.InternalFormat);
										}
									}
								}
								break;
							case "Y":
								if (isInStrokeSubTree)
								{
									string strCoords = m_areaReader.ReadString();
									if (strCoords.Length > 0)
									{
										string[] strCoordArray = strCoords.Split(' ');
										yCoords = new float[strCoordArray.Length];
										int i = 0;
										foreach(string str in strCoordArray)
										{
											yCoords[i++] = Convert.ToSingle(str, LResManager.InternalFormat);
										}
									}
								}
								break;
							case "F":
								if (isInStrokeSubTree)
								{
									string strForceVal = m_areaReader.ReadString();
									if (strForceVal.Length > 0)
									{
										string[] strForceValues = strForceVal.Split(' ');
										// Each force must fit in a byte, 0 to 255; a value such as
										// 300 throws OverflowException, which the general catch
										// handles.
										forces = new byte[strForceValues.Length];
										int i = 0;
										foreach(string str in strForceValues)
										{
											forces[i++] = Convert.ToByte(str, LResManager.InternalFormat);
										}
									}
								}
								break;
						}
					}
				}
				catch(FormatException)
				{
					// A malformed number resets all outputs and leaves the loop; the reader stays
					// open and the method returns false.
					InitializeDefaultValues(out duration, out startS, out startMS, out xCoords,
						out yCoords, out forces);
				}
				catch(Exception)
				{
					// Any other failure, such as malformed XML, also resets the outputs and
					// returns false.
					InitializeDefaultValues(out duration, out startS, out startMS,
						out xCoords, out yCoords, out forces);

					return retVal;
				}
			}

			// Reached when the stream ends, after a FormatException, or once Close has run. For
			// example, X with 3 values, Y with 3 and F with 2 do not match, so every output falls
			// back to its default.
			if (xCoords.Length != yCoords.Length ||
				xCoords.Length != forces.Length)
			{
				InitializeDefaultValues(out duration, out startS, out startMS,
					out xCoords, out yCoords, out forces);
			}

			return retVal;
		}

		/// <summary>
		/// checks the error case and initializes the default values
		/// </summary>
		/// <param name="duration">set to -1</param>
		/// <param name="startS">The start S.</param>
		/// <param name="startMS">The start MS.</param>
		/// <param name="xCoords">Empty array</param>
		/// <param name="yCoords">Empty array</param>
		/// <param name="forces">Empty array</param>
		private void InitializeDefaultValues(out int duration, out int startS, out int startMS, 
			out float[] xCoords, out float[] yCoords, out byte[] forces)
		{
			duration = -1;
			startS = -1;
			startMS = -1;
			xCoords = new float[0];
			yCoords = new float[0];
			forces = new byte[0];
		}

		/// <summary>
		/// Closes this instance.
		/// </summary>
		public void Close()
		{
			// Each resource is closed and set to null once; a second call finds nulls and does
			// nothing.
			if (m_areaReader != null)
			{
				m_areaReader.Close();
				m_areaReader = null;
			}

			if (m_areaWriter != null)
			{
				m_areaWriter.Close();
				m_areaWriter = null;
			}

			if (m_memStream != null)
			{
				m_memStream.Close();
				m_memStream = null;
			}		
		}
	}
}
