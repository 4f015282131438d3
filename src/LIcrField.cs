namespace Calbelia.Pen.Document
{
	/// <summary>Class LIcrField. Store an untagged recognition result.</summary>
	/// <remarks>Class LIcrField. Store an untagged recognition result.
	/// </remarks>
	public sealed class LIcrField : Base
	{
		internal const string NAME_SUBPATH			= "name";
		internal const string TEXT_SUBPATH			= "Text";

		#region constructor
		/// <summary>LIcrField Constructor.
		/// </summary>
		/// <param name="tree">See <see cref="Tree"/></param>
		/// <param name="path">Local XPath to the LIcrField node</param>
		public LIcrField(ref Tree tree, string path) : base (ref tree, path)
		{
		}
		#endregion

		#region Name
		/// <summary>Icr field name</summary>
		public string Name
		{
			get
			{
				// The name is stored as an XML attribute ("@name"), not as a child element.
				string node = m_path+"/@"+NAME_SUBPATH; 
				return m_tree.GetNodeText(node);
			}
			set
			{
				string node = m_path+"/@"+NAME_SUBPATH; 
				m_tree.SetNodeText(node, value);
			}
		}
		#endregion
		#region Text
		/// <summary>Text content of Icr field node</summary>
		public string Text
		{
			get
			{
				string node = m_path+"/"+TEXT_SUBPATH; 
				return m_tree.GetNodeText(node);
			}
			set
			{
				string node = m_path+"/"+TEXT_SUBPATH; 
				m_tree.SetNodeText(node, value);
			}
		}
		#endregion

		#region Exists
		///<summary>Checks if the corresponding field already exists.</summary>
		public bool Exists()
		{
			// A field got by a name that matches no node still returns a wrapper; use this to
			// check that it is really there.
			return (m_tree.Exists(m_path));
		}
		#endregion
		
		/// <summary>Initialize LIcrField
		/// </summary>
		/// <remarks>Sets the following subnodes :
		/// name, Text
		/// </remarks>
		internal override void Init()
		{
			// The name attribute is created empty and is set later by the caller, as
			// LIcrFields.Add does.
			m_tree.CreateTextAttribute(m_path, NAME_SUBPATH, string.Empty);
			m_tree.CreateElement(m_path, TEXT_SUBPATH);
		}
	}
}
