/*
 * Wraps one stroke element of the shared Tree, which it addresses by a path string. Each timing
 * property appends its subpath to that path and reads or writes the node's text, using
 * LResManager.InternalFormat for the conversion. The setters only write to nodes that already
 * exist, so Init must run before any value is set. Points wraps the same stroke path.
 */
using System;
using Calbelia.Pen.Utils;

namespace Calbelia.Pen.Document
{
	/// <summary>
	/// Encapsulates a single stroke.
	/// </summary>
	public sealed class LStroke : Base
	{
		/// <summary>
		/// Child element names under the stroke; LStrokes also uses these names to query all
		/// strokes at once.
		/// </summary>
		internal const string DURATION_SUBPATH = "Dur";
		
		internal const string START_S_SUBPATH = "StartS";
		
		internal const string START_MS_SUBPATH = "StartMS";

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="tree">Document tree.</param>
		/// <param name="path">Stroke path.</param> 
		public LStroke(ref Tree tree, string path) : base(ref tree, path)
		{
		}

		/// <summary>
		/// Duration in ms.
		/// </summary>
		public int Duration
		{
			get
			{
				string nodePath = string.Format("{0}/{1}", m_path, DURATION_SUBPATH);
				string dur = m_tree.GetNodeText(nodePath);
				// A missing node reads as an empty string, which fails conversion, so the getter
				// returns -1 instead of throwing; the same holds for any non-integer text.
				int val = -1;
				try
				{
					val = Convert.ToInt32(dur, LResManager.InternalFormat);
				}
				catch (Exception)
				{
				}
				return val;
			}
			set
			{
				string nodePath = string.Format("{0}/{1}", m_path, DURATION_SUBPATH);
				string dur = Convert.ToString(value, LResManager.InternalFormat);
				m_tree.SetNodeText(nodePath, dur);
			}
		}
		
		/// <summary>
		/// Start s.
		/// </summary>
		public int StartS
		{
			// Same read pattern as Duration: -1 when the text is absent or not an integer.
			get
			{
				string nodePath = string.Format("{0}/{1}", m_path, START_S_SUBPATH);
				string s = m_tree.GetNodeText(nodePath);
				int val = -1;
				try
				{
					val = Convert.ToInt32(s, LResManager.InternalFormat);
				}
				catch (Exception)
				{
				}
				return val;
			}
			set
			{
				string nodePath = string.Format("{0}/{1}", m_path, START_S_SUBPATH);
				string startS = Convert.ToString(value, LResManager.InternalFormat);
				m_tree.SetNodeText(nodePath, startS);
			}
		}

		/// <summary>
		/// Start ms.
		/// </summary>
		public int StartMS
		{
			// Same read pattern as Duration: -1 when the text is absent or not an integer.
			get
			{
				string nodePath = string.Format("{0}/{1}", m_path, START_MS_SUBPATH);
				string ms = m_tree.GetNodeText(nodePath);
				int val = -1;
				try
				{
					val = Convert.ToInt32(ms, LResManager.InternalFormat);
				}
				catch (Exception)
				{
				}
				return val;
			}
			set
			{
				string nodePath = string.Format("{0}/{1}", m_path, START_MS_SUBPATH);
				string startMS = Convert.ToString(value, LResManager.InternalFormat);
				m_tree.SetNodeText(nodePath, startMS);
			}
		}

		/// <summary>
		/// Points.
		/// </summary>
		public LPoints Points
		{
			get
			{
				// Points shares this stroke's own path, so point data sits directly under the
				// stroke element; each access builds a new wrapper.
				string path = m_path;
				return new LPoints(ref m_tree, path);
			}
		}

		/// <summary>
		/// Initializes.
		/// </summary>
		internal override void Init()
		{
			// CreateElement appends every time it runs, so calling Init twice leaves duplicate
			// children, and reads then take the first match.
			m_tree.CreateElement(m_path, DURATION_SUBPATH);
			m_tree.CreateElement(m_path, START_S_SUBPATH);
			m_tree.CreateElement(m_path, START_MS_SUBPATH);
			Points.Init();
		}
	}
}
