/*
 * Addresses the Area children of one element in the shared tree, by zero-based position or by
 * name, and appends new ones. Each lookup builds an XPath and returns a new LArea for it. The
 * wrapper is made whether or not the node exists, so callers check Exists.
 */
using System;

using Calbelia.Pen.Utils;

namespace Calbelia.Pen.Document
{
	/// <summary>
	/// 
	/// </summary>
	public sealed class LAreas : Base
	{
		internal const string AREA_SUBPATH = "Area";

		/// <summary>
		/// 
		/// </summary>
		/// <param name="tree"></param>
		/// <param name="path"></param>
		public LAreas(ref Tree tree, string path) : base(ref tree, path)
		{
		}

		/// <summary>
		/// 
		/// </summary>
		public int Count
		{
			get{return m_tree.CountChildNodes(m_path);}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public String[] Names
		{
			get{return m_tree.GetTexts(m_path + "/" + AREA_SUBPATH + "/@" + LArea.NAME_SUBPATH);}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public LArea this[int index]
		{
			get
			{
				// XPath positions start at 1, so index 0 maps to Area[position()=1].
				string t_fullpath = String.Format("{0}/{1}[position()={2}]",
					m_path, AREA_SUBPATH, index + 1);
				LArea la = new LArea(ref m_tree, t_fullpath);
				return la;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public LArea Area(string name)
		{
			// The name goes through ToXPathLiteral, so a name like a'b becomes "a'b" in double
			// quotes and cannot break the predicate.
			string t_fullpath = String.Format("{0}/{1}[@{2}={3}]",
				m_path, AREA_SUBPATH, LArea.NAME_SUBPATH, ToXPathLiteral(name));
			return new LArea(ref m_tree, t_fullpath);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public int Add(string name)
		{
			// Count is taken before the element is made. With 2 areas, the new one is addressed at
			// position 3 and 2 is returned, which relies on the new Area becoming the last child.
			int index = Count;
			m_tree.CreateElement(m_path, AREA_SUBPATH);

			/* return the index */
			string t_fullpath = String.Format("{0}/{1}[position()={2}]",
				m_path, AREA_SUBPATH, index + 1);
			LArea la = new LArea(ref m_tree, t_fullpath);
			la.Init();
			la.Name = name;
			return index;
		}

		/// <summary>
		/// 
		/// </summary>
		internal override void Init()
		{
		}
	}
}
