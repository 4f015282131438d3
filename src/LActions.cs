using System;

using Calbelia.Pen.Utils;

namespace Calbelia.Pen.Document
{
	/// <summary>
	/// 
	/// </summary>
	public sealed class LActions : Base
	{
		internal const string ACTION_SUBPATH = "Action";
		private const int NB_MAX_ACTIONS = 5;

		/// <summary>
		/// 
		/// </summary>
		/// <param name="tree"></param>
		/// <param name="path"></param>
		public LActions(ref Tree tree, string path) : base(ref tree, path)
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
		public LAction this[int index]
		{
			get
			{
				// XPath positions are 1-based, so index 0 selects the first Action.
				string t_fullpath = String.Format("{0}/{1}[position()={2}]",
					m_path, ACTION_SUBPATH, index + 1);
				LAction la = new LAction(ref m_tree, t_fullpath);
				return la;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="time"></param>
		/// <param name="action"></param>
		/// <param name="status"></param>
		/// <param name="auto"></param>
		/// <returns></returns>
		public int Add(DateTime time, RuleConst.ActionEnum action, RuleConst.ActionStatusEnum status, bool auto)
		{
			string t_fullpath;
			// Count counts every child node of this path, not only Action elements.
			int newCount = Count;
			int nbToDelete;
			/* keep at most 5 actions: delete the oldest node(s) to make room for the new one */
			if (newCount > NB_MAX_ACTIONS - 1)
			{
				for (nbToDelete = 0; nbToDelete < (newCount - NB_MAX_ACTIONS + 1); nbToDelete++)
				{
					t_fullpath = String.Format("{0}/{1}[position()=1]",
						m_path, ACTION_SUBPATH);
					// Always position 1: each removal shifts the rest down, so the loop keeps
					// taking the current oldest.
					m_tree.RemoveNodes(t_fullpath);
				}
				newCount = NB_MAX_ACTIONS - 1;
			}

			/* then, insert the new one and return its index */
			m_tree.CreateElement(m_path, ACTION_SUBPATH);
			t_fullpath = String.Format("{0}/{1}[position()={2}]",
				m_path, ACTION_SUBPATH, newCount + 1);
			LAction la = new LAction(ref m_tree, t_fullpath);
			// Init must run before the setters so the attributes exist to be written.
			la.Init();
			la.Time = time;
			la.Id = action;
			la.Status = status;
			la.Auto = auto;
			return newCount;
		}

		/// <summary>
		/// 
		/// </summary>
		internal override void Init()
		{
		}
	}
}
