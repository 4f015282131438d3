using System;

namespace Calbelia.Pen.Document
{
	/// <summary>LIcr class. the node that have raw ICR results.
	/// </summary>
	public sealed class LIcr : Base
	{
		internal const string FIELDS_SUBPATH		= "Fields";
		internal const string ENGINE_SUBPATH		= "Engine";

		#region constructor
		/// <summary>LIcr Constructor.
		/// </summary>
		/// <param name="tree">See <see cref="Tree"/></param>
		/// <param name="path">Local XPath to the LIcr node</param>
		public LIcr(ref Tree tree, string path) : base (ref tree, path)
		{
		}
		#endregion

		#region Fields
		/// <summary>Collection of untagged Icr fields</summary>
		/// <remarks>
		/// Property : an indexer to get all Field and also count them. 
		/// </remarks>
		public LIcrFields Fields
		{
			get 
			{
				// Each get returns a new wrapper over the same Fields node, so it stays in step
				// with the tree.
				string node = m_path+"/"+FIELDS_SUBPATH;
				return new LIcrFields(ref m_tree, node);
			}
		}
		#endregion
		#region Engine
		/// <summary>Type of Handwriting Recognition used to get Icr Fields.</summary>
		public string Engine
		{
			get
			{
				string node = m_path+"/"+ENGINE_SUBPATH; 
				return m_tree.GetNodeText(node);
			}
			set
			{
				string node = m_path+"/"+ENGINE_SUBPATH; 
				m_tree.SetNodeText(node, value);
			}
		}
		#endregion

		/// <summary>Initialize LIcr</summary>
		/// <remarks>Sets the following subnodes :
		/// Fields, Engine
		/// </remarks>
		internal override void Init()
		{
			// Fields starts empty; entries are added through LIcrFields.Add.
			m_tree.CreateElement(m_path, FIELDS_SUBPATH);
			m_tree.CreateElement(m_path, ENGINE_SUBPATH);
		}
	}
}
