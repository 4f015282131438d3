using System;

namespace Calbelia.Pen.Document
{
	/// <summary>
	/// 
	/// </summary>
	public sealed class LArea : Base
	{
		internal const string NAME_SUBPATH = "name";
		internal const string STROKES_SUBPATH = "Strokes";

		/// <summary>
		/// 
		/// </summary>
		/// <param name="tree"></param>
		/// <param name="path"></param>
		public LArea(ref Tree tree, string path) : base(ref tree, path)
		{
		}

		/// <summary>
		/// 
		/// </summary>
		public LStrokes Strokes
		{
			get
			{
				string t_fullpath = m_path + "/" + STROKES_SUBPATH;
				LStrokes ls = new LStrokes(ref m_tree, t_fullpath);
				return ls;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="deltaX"></param>
		/// <param name="deltaY"></param>
		public void Translate(float deltaX, float deltaY)
		{
			// Strokes is fetched once; the count is taken before the loop and not re-read.
			LStrokes ls = Strokes;
			int count = ls.Count;
			for(int i = 0; i < count; i++)
			{
				ls[i].Points.Translate(deltaX,deltaY);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public string Name
		{
			//<Area name="">
			get
			{
				string t_fullpath = m_path + "/@" + NAME_SUBPATH;
				return m_tree.GetNodeText(t_fullpath);
			}
			set
			{
				//<Area name="">
				string t_fullpath = m_path + "/@" + NAME_SUBPATH;
				m_tree.SetNodeText(t_fullpath, value);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public bool Exists()
		{
			return m_tree.Exists(m_path);
		}

		/// <summary>
		/// 
		/// </summary>
		internal string XmlTree
		{
			get
			{
				/* return <Area name="xxx"><Strokes>...</Strokes></Area>; contains all of the strokes! */
				return m_tree.GetXml(m_path);
			}
			set
			{
				// Replaces the subtree at this path with the given XML text.
				m_tree.SetXml(m_path, value);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		internal override void Init()
		{
			/* initialize to empty string; no default name */
			m_tree.CreateTextAttribute(m_path, NAME_SUBPATH, String.Empty);
			/* and strokes subtree */
			m_tree.CreateElement(m_path, STROKES_SUBPATH);
			LStrokes ls = Strokes;
			ls.Init();
		}
	}
}
