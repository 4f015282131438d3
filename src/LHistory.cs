using System;

namespace Calbelia.Pen.Document
{
	/// <summary>Class handling the History element of an LDocument : Identity, EmbeddedTags, Layers</summary>
	public sealed class LHistory : Base
	{
		internal const string LAST_SYNCHRO_SUBPATH		="LastSync";
		internal const string CREATION_SUBPATH			="Created";
		internal const string LAST_MODIF_SUBPATH		="LastModified";
		internal const string ACTIONS_SUBPATH			="Actions";

		#region constructor
		/// <summary>LHistory Constructor
		/// </summary>
		/// <param name="tree">See <see cref="Tree"/></param>
		/// <param name="path">Local XPath to the LHistory node</param>
		public LHistory(ref Tree tree, string path) : base (ref tree, path)
		{
		}
		#endregion

		#region Actions
		/// <summary>Collection (<see cref="LActions"/>) of previous actions on current doc</summary>
		public LActions Actions
		{
			get 
			{
				// A new wrapper on each get; it holds only the tree and path, so it sees the
				// current Actions node.
				string node = m_path+"/"+ACTIONS_SUBPATH;
				return new LActions(ref m_tree, node);
			}
		}
		#endregion

		#region LastSynchronized
		/// <summary>LastSynchronized</summary>
		/// <remarks>Property, equivalent to the CoreAttribute.LastSynchroAttribute flag.</remarks>
		public DateTime LastSynchronized
		{
			get
			{
				string node = m_path+"/"+LAST_SYNCHRO_SUBPATH; 
				DateTime lastSynchro = DateTime.MinValue;
				try 
				{
					// The "G" pattern stores date and time to the second; text in another form
					// reads as DateTime.MinValue.
					lastSynchro = DateTime.ParseExact(m_tree.GetNodeText(node), "G", Calbelia.Pen.Utils.LResManager.InternalFormat);
				}
				catch (Exception) {}
				return lastSynchro;
			}
			set
			{
				string node = m_path+"/"+LAST_SYNCHRO_SUBPATH; 
				// Written with the same "G" pattern and format the getter parses, so the value
				// round-trips to the second.
				m_tree.SetNodeText(node, value.ToString("G", Calbelia.Pen.Utils.LResManager.InternalFormat));
			}
		}
		#endregion
		#region Creation Time & Date
		/// <summary>Date and time of creation of this document.</summary>
		/// <remarks>Property, equivalent to the CoreAttribute.CreationAttribute flag.</remarks>
		public DateTime Created
		{
			get
			{
				string node = m_path+"/"+CREATION_SUBPATH; 
				DateTime created = DateTime.MinValue;
				try 
				{
					created = DateTime.ParseExact(m_tree.GetNodeText(node), "G", Calbelia.Pen.Utils.LResManager.InternalFormat);
				}
				catch (Exception) {}
				return created;
			}
			set
			{
				string node = m_path+"/"+CREATION_SUBPATH; 
				m_tree.SetNodeText(node, value.ToString("G", Calbelia.Pen.Utils.LResManager.InternalFormat));
			}
		}
		#endregion
		#region LastModified
		/// <summary>Date and time of last modification on this document.</summary>
		/// <remarks>Property, equivalent to the CoreAttribute.LastModifAttribute flag.</remarks>
		public DateTime LastModified
		{
			get
			{
				string node = m_path+"/"+LAST_MODIF_SUBPATH; 
				DateTime lastModif = DateTime.MinValue;
				try 
				{
					lastModif = DateTime.ParseExact(m_tree.GetNodeText(node), "G", Calbelia.Pen.Utils.LResManager.InternalFormat);
				}
				catch (Exception) {}
				return lastModif;
			}
			set
			{
				string node = m_path+"/"+LAST_MODIF_SUBPATH; 
				m_tree.SetNodeText(node, value.ToString("G", Calbelia.Pen.Utils.LResManager.InternalFormat));
			}
		}
		#endregion

		/// <summary>Initialize LHistory</summary>
		/// <remarks>Sets the following subnodes :
		/// LastSynchro, Creation, LastModif, Actions
		/// </remarks>
		internal override void Init()
		{
			m_tree.CreateElement(m_path, LAST_SYNCHRO_SUBPATH);
			m_tree.CreateElement(m_path, CREATION_SUBPATH);
			m_tree.CreateElement(m_path, LAST_MODIF_SUBPATH);
			m_tree.CreateElement(m_path, ACTIONS_SUBPATH);
		}
	}
}
