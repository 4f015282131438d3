/*
 * Reads and writes one action's attributes in the shared tree through the path it was given. It
 * stores no values itself, so every property access goes straight to the tree. The time, id and
 * status getters fall back to a default when the text does not parse. Init creates the four
 * attributes empty, so those defaults apply until the setters run.
 */
using System;

using Calbelia.Pen.Utils;

namespace Calbelia.Pen.Document
{
	/// <summary>
	/// 
	/// </summary>
	public sealed class LAction : Base
	{
		internal const string TIME_SUBPATH = "time";
		/* integer */
		internal const string ID_SUBPATH = "id";
		/* integer */
		internal const string STATUS_SUBPATH = "status";
		/* boolean */
		internal const string AUTO_SUBPATH = "auto";

		/// <summary>
		/// 
		/// </summary>
		/// <param name="tree"></param>
		/// <param name="path"></param>
		public LAction(ref Tree tree, string path) : base(ref tree, path)
		{
		}

		/// <summary>
		/// 
		/// </summary>
		public DateTime Time
		{
			get
			{
				//<Action time="..."/>
				string t_fullpath = m_path + "/@" + TIME_SUBPATH;
				DateTime dt = DateTime.MinValue;
				try
				{
					// "G" is the general date with long time pattern and has no fractional
					// seconds, so a time set with milliseconds reads back without them.
					dt = DateTime.ParseExact(m_tree.GetNodeText(t_fullpath), "G", LResManager.InternalFormat);
				}
				catch (Exception)
				{
				}
				// Empty or unparsable text, as Init leaves it, yields DateTime.MinValue.
				return dt;
			}
			set
			{
				//<Action time="..."/>
				string t_fullpath = m_path + "/@" + TIME_SUBPATH;
				m_tree.SetNodeText(t_fullpath, value.ToString("G", LResManager.InternalFormat));
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public RuleConst.ActionEnum Id
		{
			get
			{
				//<Action id="1"/>
				RuleConst.ActionEnum ae = RuleConst.ActionEnum.NONE;
				string t_fullpath = m_path + "/@" + ID_SUBPATH;
				try
				{
					// The stored number is cast straight to the enum, so a number with no named
					// member still comes back as that value.
					ae = (RuleConst.ActionEnum)Convert.ToUInt32(m_tree.GetNodeText(t_fullpath), LResManager.InternalFormat);
				}
				catch (Exception)
				{
				}
				return ae;
			}
			set
			{
				//<Action id="1"/>
				string t_fullpath = m_path + "/@" + ID_SUBPATH;
				// The enum is stored as its unsigned number; for example, a member with value 1 is
				// written as "1".
				m_tree.SetNodeText(t_fullpath, Convert.ToUInt32(value, LResManager.InternalFormat)
					.ToString(LResManager.InternalFormat));
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public RuleConst.ActionStatusEnum Status
		{
			get
			{
				//<Action status="0"/>
				RuleConst.ActionStatusEnum ase = RuleConst.ActionStatusEnum.FAILURE;
				string t_fullpath = m_path + "/@" + STATUS_SUBPATH;
				try
				{
					ase = (RuleConst.ActionStatusEnum)Convert.ToUInt32(m_tree.GetNodeText(t_fullpath), LResManager.InternalFormat);
				}
				catch (Exception)
				{
				}
				return ase;
			}
			set
			{
				//<Action status="0"/>
				string t_fullpath = m_path + "/@" + STATUS_SUBPATH;
				m_tree.SetNodeText(t_fullpath, Convert.ToUInt32(value, LResManager.InternalFormat)
					.ToString(LResManager.InternalFormat));
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public bool Auto
		{
			get
			{
				//<Action auto="False"/>
				string t_fullpath = m_path + "/@" + AUTO_SUBPATH;
				// Unlike the other getters this one has no fallback, so text other than True or
				// False makes Convert throw out of the getter.
				return Convert.ToBoolean(m_tree.GetNodeText(t_fullpath), LResManager.InternalFormat);
			}
			set
			{
				//<Action auto="False"/>
				string t_fullpath = m_path + "/@" + AUTO_SUBPATH;
				m_tree.SetNodeText(t_fullpath, Convert.ToString(value, LResManager.InternalFormat));
			}
		}

		/// <summary>
		/// 
		/// </summary>
		internal override void Init()
		{
			/* initialize to 01/01/0001 00:00:00 */
			m_tree.CreateTextAttribute(m_path, TIME_SUBPATH, String.Empty);
			/* initialize to NONE */
			m_tree.CreateTextAttribute(m_path, ID_SUBPATH, String.Empty);
			/* initialize to FAILURE */
			m_tree.CreateTextAttribute(m_path, STATUS_SUBPATH, String.Empty);
			/* initialize to False */
			m_tree.CreateTextAttribute(m_path, AUTO_SUBPATH, String.Empty);
		}
	}
}
