/*
 * Wraps one area-info element in the shared tree, addressed by the path it was given, and exposes
 * its name, position, size, type and last-timestamp attributes. Every access rebuilds the
 * attribute path and reads or writes the tree, so the object holds no state beyond that path. The
 * numeric getters parse with the shared format provider and return a fallback on failure: -1 for
 * the four geometry values and 0 for the timestamp. Init does not make the custom-attributes
 * child; AddCustomAttribute creates it on first use.
 */
using System;
using System.Drawing;

using Calbelia.Pen.Utils;

namespace Calbelia.Pen.Document
{
	/// <summary>
	/// 
	/// </summary>
	public sealed class LAreaInfo : Base
	{
		internal const string NAME_SUBPATH = "name";
		internal const string TOP_SUBPATH = "top";
		internal const string LEFT_SUBPATH = "left";
		internal const string WIDTH_SUBPATH = "width";
		internal const string HEIGHT_SUBPATH = "height";
		internal const string TYPE_SUBPATH = "type";
		internal const string LAST_TIMESTAMP_SUBPATH = "last";

		/// <summary>
		/// Name of a child element, so it is addressed with "/" rather than "/@".
		/// </summary>
		internal const string CUSTOM_ATTRIBS_SUBPATH = "CustAttribs";

		/// <summary>
		/// 
		/// </summary>
		/// <param name="tree"></param>
		/// <param name="path"></param>
		public LAreaInfo(ref Tree tree, string path) : base(ref tree, path)
		{
		}

		/// <summary>
		/// 
		/// </summary>
		public string Name
		{
			//<AreaInfo name="" ...>
			get
			{
				string t_fullpath = m_path + "/@" + NAME_SUBPATH;
				return m_tree.GetNodeText(t_fullpath);
			}
			set
			{
				//<AreaInfo name="" ...>
				string t_fullpath = m_path + "/@" + NAME_SUBPATH;
				m_tree.SetNodeText(t_fullpath, value);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public int Top
		{
			get
			{
				//<AreaInfo name="" top="0" ...>
				string t_fullpath = m_path + "/@" + TOP_SUBPATH;
				// Stays -1 when the text is empty, as Init leaves it, or when it is not an
				// integer.
				int t = -1;
				try
				{
					t = Convert.ToInt32(m_tree.GetNodeText(t_fullpath), LResManager.InternalFormat);
				}
				catch
				{}
				return t;
			}
			set
			{
				//<AreaInfo name="" top="0" ...>
				string t_fullpath = m_path + "/@" + TOP_SUBPATH;
				// Written with the same format provider the getter parses with, so the value
				// round-trips.
				m_tree.SetNodeText(t_fullpath, value.ToString(LResManager.InternalFormat));
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public int Left
		{
			get
			{
				//<AreaInfo name="" top="0" left="0" ...>
				string t_fullpath = m_path + "/@" + LEFT_SUBPATH;
				int l = -1;
				try
				{
					l = Convert.ToInt32(m_tree.GetNodeText(t_fullpath), LResManager.InternalFormat);
				}
				catch
				{}
				return l;
			}
			set
			{
				//<AreaInfo name="" top="0" left="0" ...>
				string t_fullpath = m_path + "/@" + LEFT_SUBPATH;
				m_tree.SetNodeText(t_fullpath, value.ToString(LResManager.InternalFormat));
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public int Width
		{
			get
			{
				//<AreaInfo name="" top="0" left="0" width="CaptureSize.Width" height="CaptureSize.Height" ...>
				string t_fullpath = m_path + "/@" + WIDTH_SUBPATH;
				int w = -1;
				try
				{
					w = Convert.ToInt32(m_tree.GetNodeText(t_fullpath), LResManager.InternalFormat);
				}
				catch (Exception)
				{}
				return w;
			}
			set
			{
				//<AreaInfo name="" top="0" left="0" width="CaptureSize.Width" height="CaptureSize.Height" ...>
				string t_fullpath = m_path + "/@" + WIDTH_SUBPATH;
				m_tree.SetNodeText(t_fullpath, value.ToString(LResManager.InternalFormat));
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public int Height
		{
			get
			{
				//<AreaInfo name="" top="0" left="0" width="CaptureSize.Width" height="CaptureSize.Height" ...>
				string t_fullpath = m_path + "/@" + HEIGHT_SUBPATH;
				int h = -1;
				try
				{
					h = Convert.ToInt32(m_tree.GetNodeText(t_fullpath), LResManager.InternalFormat);
				}
				catch (Exception)
				{}
				return h;
			}
			set
			{
				//<AreaInfo name="" top="0" left="0" width="CaptureSize.Width" height="CaptureSize.Height" ...>
				string t_fullpath = m_path + "/@" + HEIGHT_SUBPATH;
				m_tree.SetNodeText(t_fullpath, value.ToString(LResManager.InternalFormat));
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public string Type
		{
			//<AreaInfo name="" top="0" left="0" width="CaptureSize.Width" height="CaptureSize.Height" type="PaintFree">
			get
			{
				string t_fullpath = m_path + "/@" + TYPE_SUBPATH;
				return m_tree.GetNodeText(t_fullpath);
			}
			set
			{
				//<AreaInfo name="" top="0" left="0" width="CaptureSize.Width" height="CaptureSize.Height" type="PaintFree">
				string t_fullpath = m_path + "/@" + TYPE_SUBPATH;
				m_tree.SetNodeText(t_fullpath, value);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public decimal Last
		{
			get
			{
				//<AreaInfo name="" ... last="0">
				string t_fullpath = m_path + "/@" + LAST_TIMESTAMP_SUBPATH;
				// Decimal keeps the timestamp's exact digits; the value falls back to 0 on empty
				// or unparsable text.
				decimal l = new decimal(0.0);
				try
				{
					l = Convert.ToDecimal(m_tree.GetNodeText(t_fullpath), LResManager.InternalFormat);
				}
				catch (Exception)
				{}
				return l;
			}
			set
			{
				//<AreaInfo name="" ... last="0">
				string t_fullpath = m_path + "/@" + LAST_TIMESTAMP_SUBPATH;
				m_tree.SetNodeText(t_fullpath, value.ToString(LResManager.InternalFormat));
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
		/// <returns></returns>
		public string GetSizeUsingRegionalOptions()
		{
			// Goes through the getters, so an unset width or height goes in as -1.
			Size t_sz = new Size(this.Width, this.Height);
			return LResManager.GetSizeUsingRegionalOptions(t_sz);
		}

		public void AttachCustomAttributes()
		{
			// Creates the custom-attributes child element under this area info.
			m_tree.CreateElement(m_path, CUSTOM_ATTRIBS_SUBPATH);

			string t_path = String.Concat(m_path, CUSTOM_ATTRIBS_SUBPATH);
			LCustomAttributes ls = new LCustomAttributes(ref m_tree, t_path);
			ls.Init();
		}

		/// <summary>
		/// 
		/// </summary>
		public LCustomAttributes CustAttribs
		{
			get
			{
				string t_fullpath = m_path + "/" + CUSTOM_ATTRIBS_SUBPATH;
				LCustomAttributes ls = new LCustomAttributes(ref m_tree, t_fullpath);
				return ls;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="name"></param>
		/// <param name="val"></param>
		/// <returns></returns>
		public int AddCustomAttribute(string name, string val)
		{
			// CustAttribs returns a wrapper even when the element is missing, so Exists decides
			// whether the element has to be created.
			if (! CustAttribs.Exists())
			{
				AttachCustomAttributes();
			}

			// A fresh wrapper is taken after any creation; the result is whatever its Add returns.
			LCustomAttributes lcas = CustAttribs;
			return lcas.Add(name, val);
		}


		/// <summary>
		/// 
		/// </summary>
		internal override void Init()
		{
			/* initialize to empty string; no default name */
			m_tree.CreateTextAttribute(m_path, TOP_SUBPATH, String.Empty);
			m_tree.CreateTextAttribute(m_path, LEFT_SUBPATH, String.Empty);
			m_tree.CreateTextAttribute(m_path, NAME_SUBPATH, String.Empty);
			// The geometry attributes start empty, so their getters return -1 until LAreasInfo.Add
			// or a setter fills them.
			m_tree.CreateTextAttribute(m_path, WIDTH_SUBPATH, String.Empty);
			m_tree.CreateTextAttribute(m_path, HEIGHT_SUBPATH, String.Empty);
			m_tree.CreateTextAttribute(m_path, TYPE_SUBPATH, String.Empty);
			// The timestamp starts at "0" rather than empty, so GetLastModified in LAreasInfo,
			// which keeps only values above 0, never picks an area that was never stamped.
			m_tree.CreateTextAttribute(m_path, LAST_TIMESTAMP_SUBPATH, "0");
		}
	}
}
