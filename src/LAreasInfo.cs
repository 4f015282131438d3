using System;

using Calbelia.Pen.Utils;

namespace Calbelia.Pen.Document
{
	/// <summary>
	/// 
	/// </summary>
	public sealed class LAreasInfo : Base
	{
		internal const string AREA_SUBPATH = "AreaInfo";

		/// <summary>
		/// 
		/// </summary>
		/// <param name="tree"></param>
		/// <param name="path"></param>
		public LAreasInfo(ref Tree tree, string path) : base(ref tree, path)
		{
		}

		/// <summary>
		/// 
		/// </summary>
		public int Count{get{return m_tree.CountChildNodes(m_path);}}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public String[] Names
		{
			get{return m_tree.GetTexts(m_path + "/" + AREA_SUBPATH + "/@" + LAreaInfo.NAME_SUBPATH);}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public LAreaInfo this[int index]
		{
			get
			{
				string t_fullpath = String.Format("{0}/{1}[position()={2}]",
					m_path, AREA_SUBPATH, index + 1);
				LAreaInfo lai = new LAreaInfo(ref m_tree, t_fullpath);
				return lai;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public LAreaInfo Area(string name)
		{
			string t_fullpath = String.Format("{0}/{1}[@{2}={3}]",
				m_path, AREA_SUBPATH, LAreaInfo.NAME_SUBPATH, ToXPathLiteral(name));
			return new LAreaInfo(ref m_tree, t_fullpath);
		}

		public string GetLastModified(string[] names)
		{
			string name = "";
			// Only names whose Last is above 0 can be chosen; if none is, or the array is empty,
			// the empty string is returned.
			decimal lastLast = new decimal(0.0);
			decimal last = new decimal(0.0);
			foreach(string str in names)
			{
				last = this.Area(str).Last;
				// Strict comparison keeps the first name on ties.
				if (last > lastLast)
				{
					lastLast = last;
					name = str;
				}
			}
	
			return name;
		}

		/// <summary>
		/// create an area info
		/// </summary>
		/// <param name="name"></param>
		/// <param name="top"></param>
		/// <param name="left"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		public int Add(string name, int top, int left, int width, int height, string type)
		{
			// The new element goes last, so its 0-based index equals the old Count.
			int index = Count;
			m_tree.CreateElement(m_path, AREA_SUBPATH);

			/* return the index */
			string t_fullpath = String.Format("{0}/{1}[position()={2}]",
				m_path, AREA_SUBPATH, index + 1);
			LAreaInfo lai = new LAreaInfo(ref m_tree, t_fullpath);
			lai.Init();
			lai.Name = name;
			lai.Top = top;
			lai.Left = left;
			lai.Width = width;
			lai.Height = height;
			lai.Type = type;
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
