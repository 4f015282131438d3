/*
 * Manages the list of CustAttrib child elements under one tree path and hands out LCustomAttribute
 * wrappers for them. A wrapper can be looked up by zero-based position or by name. Add appends a
 * new element, initialises it and fills it in.
 */
using System;
using Calbelia.Pen.Utils ; 


namespace Calbelia.Pen.Document
{
	/// <summary>
	/// CustomAttributes.
	/// </summary>
	public sealed class LCustomAttributes : Base
	{
		internal const string CUSTOM_ATTRIB_SUBPATH = "CustAttrib" ; 

		public LCustomAttributes(ref Tree tree, string path) : base(ref tree, path)
		{
		}
		public bool Exists() { 
			return m_tree.Exists(m_path) ; 
		}
		public int Count { 
			get { 
				return m_tree.CountChildNodes(m_path) ; 
			}
		}
		public string[] Names { 
			get { 
				// One XPath gathers the name attribute of every CustAttrib child, in document
				// order.
				string subpath = string.Format("{0}/{1}/@{2}", m_path, CUSTOM_ATTRIB_SUBPATH, LCustomAttribute.NAME_SUBPATH) ; 
				return m_tree.GetTexts(subpath) ; 
			}
		}
		public LCustomAttribute this[int index] { 
			get { 
				// XPath positions start at 1, so index 0 selects position()=1.
				string subpath = string.Format("{0}/{1}[position()={2}]", m_path, CUSTOM_ATTRIB_SUBPATH, index + 1) ; 
				LCustomAttribute ca = new LCustomAttribute(ref m_tree, subpath) ;
				return ca ; 
			}
		}
		public LCustomAttribute CustAttrib(string name) { 
			// The name goes through ToXPathLiteral, so names containing quotes still form a valid
			// predicate.
			string subpath = string.Format("{0}/{1}[@{2}={3}]", m_path, CUSTOM_ATTRIB_SUBPATH, LCustomAttribute.NAME_SUBPATH, ToXPathLiteral(name)) ; 
			return new LCustomAttribute(ref m_tree, subpath) ; 
		}
		public int Add(string name, string val) { 
			// The count taken before appending is the new element's zero-based index. With two
			// existing entries, the third is created, addressed as position()=3, and 2 is
			// returned.
			int i = Count ; 
			m_tree.CreateElement(m_path, CUSTOM_ATTRIB_SUBPATH) ; 
			string subpath = string.Format("{0}/{1}[position()={2}]", m_path, CUSTOM_ATTRIB_SUBPATH, i+1) ; 
			LCustomAttribute ca = new LCustomAttribute(ref m_tree, subpath) ; 
			ca.Init() ;
			ca.Name = name ; 
			ca.Value = val ; 
			return i ; 
		}
		internal override void Init() { 
			// NOP. Creating custom attributes on an init situation doesn't make much sense. Nothing custom here ( standard ). 
			// User is used Add to create a custom attribute. 
		}
	}
}
