/*
 * Wraps one custom attribute element in the document tree, reading and writing its name and value
 * as XML attributes at fixed subpaths under the element's path. Init creates both attributes
 * empty, and callers run it on a new element before they assign Name or Value.
 */
using Calbelia.Pen.Utils ; 

namespace Calbelia.Pen.Document
{
	/// <summary>
	/// Summary description for CustomAttribute.
	/// </summary>
	public sealed class LCustomAttribute : Base
	{
		internal const string NAME_SUBPATH = "name" ;
		internal const string VALUE_SUBPATH = "value" ; 
		public LCustomAttribute(ref Tree tree, string path) : base(ref tree, path)
		{
		}

		public string Name { 
			get {
				// For a path P this reads P/@name, so the wrapper works for any XPath that picks
				// out one element.
				string subpath = m_path + "/@" + NAME_SUBPATH ; 
				return m_tree.GetNodeText(subpath) ; 
			}
			set {
				string subpath = m_path + "/@" + NAME_SUBPATH ; 
				m_tree.SetNodeText(subpath, value) ; 
			}
		}
		public string Value { 
			get {
				string subpath = m_path + "/@" + VALUE_SUBPATH ; 
				return m_tree.GetNodeText(subpath) ; 
			}
			set {
				string subpath = m_path + "/@" + VALUE_SUBPATH ; 
				m_tree.SetNodeText(subpath, value) ; 
			}
		}

		public bool Exists() { 
			return m_tree.Exists(m_path) ; 
		}
		
		internal override void Init() { 
			// Both attributes are created with empty text, so a fresh element has a name and a
			// value before anything is set.
			m_tree.CreateTextAttribute(m_path, NAME_SUBPATH, string.Empty) ; 
			m_tree.CreateTextAttribute(m_path, VALUE_SUBPATH, string.Empty) ; 
		}
	}
}
