/*
 * Manages the stroke collection under one path. Add appends and initializes a Stroke element, and
 * the indexer addresses strokes by a 1-based position predicate. Last and GetInterval scan start
 * times, counting each as seconds plus milliseconds/1000. The bulk properties query every matching
 * stroke child in one call and parse the results in document order. Count counts all child nodes,
 * so positions and array sizes line up only while every child is a Stroke.
 */
using System;
using Calbelia.Pen.Utils;

namespace Calbelia.Pen.Document
{
	/// <summary>
	/// Encapsulates strokes.
	/// </summary>
	public sealed class LStrokes : Base
	{
		internal const string STROKE_SUBPATH = "Stroke";

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="tree">Document tree.</param>
		/// <param name="path">Strokes path.</param> 
		public LStrokes(ref Tree tree, string path) : base(ref tree, path)
		{
		}

		/// <summary>
		/// Number of children strokes.
		/// </summary>
		public int Count
		{
			get
			{
				// Counts every child node, not only Stroke elements, and returns -1 when the path
				// itself is absent.
				return m_tree.CountChildNodes(m_path);
			}
		}

		/// <summary>
		/// Return the "index-th" stroke.
		/// </summary>
		public LStroke this[int index]
		{
			get
			{
				// The index is 0-based, but the XPath position is 1-based: index 0 maps to
				// Stroke[position()=1].
				string path = string.Format("{0}/{1}[position()={2}]", m_path, STROKE_SUBPATH, index + 1);
				return new LStroke(ref m_tree, path);
			}
		}

		/// <summary>
		/// Creates a stroke.
		/// </summary>
		/// <param name="duration">Duration.</param> 
		/// <param name="startS">Start seconds.</param> 
		/// <param name="startMS">Start milliseconds.</param>
		/// <returns>New stroke id.</returns>
		public int Add(int duration, int startS, int startMS)
		{
			// The count is read before appending, so the new element sits at position currentCount
			// + 1. The return value is its 0-based index: with 3 existing strokes, the new one is
			// at position 4, Add returns 3, and this[3] reaches it.
			int currentCount = Count;
			m_tree.CreateElement(m_path, STROKE_SUBPATH);
			string path = string.Format("{0}/{1}[position()={2}]", m_path, STROKE_SUBPATH, currentCount + 1);
			LStroke stroke = new LStroke(ref m_tree, path);
			// Init must come first, because the setters ignore missing Dur/StartS/StartMS nodes.
			stroke.Init();
			stroke.Duration = duration;
			stroke.StartS = startS;
			stroke.StartMS = startMS;
			return currentCount;
		}

		/// <summary>
		/// Last stroke ms.
		/// </summary>
		public decimal Last
		{
			get
			{
				// Starting at 0 makes the result 0 when there are no strokes and keeps it from
				// going negative. A stroke with StartS 12 and StartMS 250 counts as 12.25, while
				// an unparsable stroke (-1, -1) gives -1.001 and is never picked.
				decimal val = 0;
				decimal v = 0;
				for (int i = 0; i < Count; i++)
				{
					string path = string.Format("{0}/{1}[position()={2}]", m_path, STROKE_SUBPATH, i + 1);
					LStroke stroke = new LStroke(ref m_tree, path);
					v = decimal.Zero;
					try
					{
						v = Convert.ToDecimal(stroke.StartS) + Convert.ToDecimal(stroke.StartMS) / 1000;
						if (v > val)
						{
							val = v;
						}
					}
					catch (Exception)
					{
					}
				}
				return val;
			}
		}

		/// <summary>
		/// Gets interval.
		/// </summary>
		public void GetInterval(out decimal start, out decimal end)
		{
			// Both bounds stay 0 with no strokes. For strokes at 5.1 and 3.2, start ends at 3.2
			// and end at 5.1.
			start = 0;
			end = 0;
			decimal v = 0;
			for (int i = 0; i < Count; i++)
			{
				string path = string.Format("{0}/{1}[position()={2}]", m_path, STROKE_SUBPATH, i + 1);
				LStroke stroke = new LStroke(ref m_tree, path);
				v = decimal.Zero;
				try
				{
					v = Convert.ToDecimal(stroke.StartS) + Convert.ToDecimal(stroke.StartMS) / 1000;
					if (v > end)
					{
						end = v;
					}
					// The first stroke sets the start; later ones can only lower it.
					if (i == 0 || v < start)
					{
						start = v;
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Gets XCoords.
		/// </summary>
		public float[][] XCoords
		{
			get
			{
				// There is one entry per Stroke/X text, in document order, and an empty text gives
				// an empty array.
				float[][] xCoords = new float[Count][];

				string path = m_path + "/Stroke/X";

				string[] texts = this.m_tree.GetTexts(path);

				int i = 0, j = 0;

				string[] subTexts;

				foreach (string text in texts)
				{
					if (text.Length > 0)
					{
						subTexts = text.Split(' ');

						xCoords[i] = new float[subTexts.GetLength(0)];

						j = 0;
						foreach (string subText in subTexts)
						{
							try
							{
								// The index j is incremented before the conversion can throw, so a
								// bad token leaves 0 in its slot and later values keep their
								// positions: "1.5 x 3" becomes [1.5, 0, 3]. A double space yields
								// an empty token, which also becomes 0.
								xCoords[i][j++] = Convert.ToSingle(subText, LResManager.InternalFormat);
							}
							catch
							{
							}
						}
					}
					else
					{
						xCoords[i] = new float[0];
					}

					i++;
				}

				return xCoords;
			}
		}

		/// <summary>
		/// Gets YCoords.
		/// </summary>
		public float[][] YCoords
		{
			get
			{
				// Works the same way as XCoords, but over the Stroke/Y texts.
				float[][] yCoords = new float[Count][];

				string path = m_path + "/Stroke/Y";

				string[] texts = this.m_tree.GetTexts(path);

				int i = 0, j = 0;

				string[] subTexts;

				foreach (string text in texts)
				{
					if (text.Length > 0)
					{
						subTexts = text.Split(' ');

						yCoords[i] = new float[subTexts.GetLength(0)];

						j = 0;
						foreach (string subText in subTexts)
						{
							try
							{
								yCoords[i][j++] = Convert.ToSingle(subText, LResManager.InternalFormat);
							}
							catch
							{
							}
						}
					}
					else
					{
						yCoords[i] = new float[0];
					}

					i++;
				}

				return yCoords;
			}
		}

		/// <summary>
		/// Gets Forces.
		/// </summary>
		public byte[][] Forces
		{
			get
			{
				byte[][] forces = new byte[Count][];

				string path = m_path + "/Stroke/F";

				string[] texts = this.m_tree.GetTexts(path);

				int i = 0, j = 0;

				string[] subTexts;

				foreach (string text in texts)
				{
					if (text.Length > 0)
					{
						subTexts = text.Split(' ');

						forces[i] = new byte[subTexts.GetLength(0)];

						j = 0;
						foreach (string subText in subTexts)
						{
							try
							{
								// Tokens outside 0–255 or not integers throw and are caught, so
								// they stay 0 with the positions kept, as in XCoords.
								forces[i][j++] = Convert.ToByte(subText, LResManager.InternalFormat);
							}
							catch
							{
							}
						}
					}
					else
					{
						forces[i] = new byte[0];
					}

					i++;
				}

				return forces;
			}
		}

		/// <summary>
		/// Gets Durations, StartSeconds and StartMilliSeconds.
		/// </summary>
		public int[][] DurationStartSecMillisec
		{
			get
			{
				// Row 0 holds durations, row 1 start seconds and row 2 start milliseconds, with
				// one column per stroke. Each row is filled by its own query, so a stroke without
				// one of these children shifts the later values in that row only.
				int[][] dsms = new int[3][];

				int count = Count;

				dsms[0] = new int[count];
				dsms[1] = new int[count];
				dsms[2] = new int[count];

				string path = m_path + "/Stroke/Dur";

				string[] texts = this.m_tree.GetTexts(path);

				int j = 0;
				foreach (string text in texts)
				{
					try
					{
						// A failed parse still advances j, so that column keeps 0.
						dsms[0][j++] = Convert.ToInt32(text, LResManager.InternalFormat);
					}
					catch
					{
					}
				}

				path = m_path + "/Stroke/StartS";

				texts = this.m_tree.GetTexts(path);
				j = 0;
				foreach (string text in texts)
				{
					try
					{
						dsms[1][j++] = Convert.ToInt32(text, LResManager.InternalFormat);
					}
					catch
					{
					}
				}

				path = m_path + "/Stroke/StartMS";

				texts = this.m_tree.GetTexts(path);
				j = 0;
				foreach (string text in texts)
				{
					try
					{
						dsms[2][j++] = Convert.ToInt32(text, LResManager.InternalFormat);
					}
					catch
					{
					}
				}

				return dsms;
			}
		}

		/// <summary>
		/// No implemented.
		/// </summary>
		internal override void Init()
		{
		}
	}
}
