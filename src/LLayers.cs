using System;

namespace Calbelia.Pen.Document
{
	/// <summary>LLayers class.
	/// </summary>
	public sealed class LLayers : Base
	{
		internal const string LAYER_SUBPATH		= "Layer";
		internal const string COMPRESSED_SUBPATH= "compressed";

		#region constructor
		/// <summary>LLayers Constructor
		/// </summary>
		/// <param name="tree">See <see cref="Tree"/></param>
		/// <param name="path">Local XPath to the LLayers node</param>
		public LLayers(ref Tree tree, string path) : base (ref tree, path)
		{
		}
		#endregion

		#region Compressed
		/// <summary>Compression State of the layers</summary>
		/// <remarks>Tells if the layers are compressed or not</remarks>
		public bool Compressed
		{
			get
			{
				bool compressed = false;
				string node = m_path+"/"+"@"+COMPRESSED_SUBPATH; 
				try
				{
					// Stored as an attribute on the Layers node; a missing or unparsable value
					// reads as false.
					compressed = Convert.ToBoolean(m_tree.GetNodeText(node), Calbelia.Pen.Utils.LResManager.InternalFormat);
				}
				catch {}
				return compressed;
			}
			set
			{
				string node = m_path+"/"+"@"+COMPRESSED_SUBPATH; 
				m_tree.SetNodeText(node, Convert.ToString(value, Calbelia.Pen.Utils.LResManager.InternalFormat));
			}
		}
		#endregion
		#region Count
		/// <summary>Integer. Number of layers </summary>
		public int Count
		{
			// Counts all child nodes of Layers, so only Layer elements may be stored there.
			get {return m_tree.CountChildNodes(m_path);}
		}
		#endregion

		#region Indexer
		/// <summary>Indexer : gets a layer by index.</summary>
		public LLayer this[int index]
		{
			get
			{
				string node = string.Format("{0}/{1}[position()={2}]", m_path, LAYER_SUBPATH, index+1);
				return new LLayer(ref m_tree, node);
			}
		}
		#endregion
		#region Add
		/// <summary>Add a new Layer</summary>
		/// <remarks>Adds a new layer and returns its index</remarks>
		public int Add()
		{
			// The new layer is appended, so its index is the count taken before adding it.
			int index = Count;
			m_tree.CreateElement(m_path, LAYER_SUBPATH);
			string node = string.Format("{0}/{1}[position()={2}]", m_path, LAYER_SUBPATH, index+1);
			LLayer layer = new LLayer(ref m_tree, node);
			layer.Init();
			return index;
		}
		
		/// <summary>Copies an external layer into this LDocument</summary>
		/// <param name="newLayer">An external layer (provided by the application)</param>
		public int Add(LLayer newLayer)
		{
			// A fresh initialized layer is made first, then its whole XML is replaced by the
			// copied layer's tree.
			int index = Add();
			if (index >= 0)
			{
				string node = string.Format("{0}/{1}[position()={2}]", m_path, LAYER_SUBPATH, index+1);
				m_tree.SetXml (node, newLayer.XmlTree);
			}
			return index;
		}
		#endregion
		#region Clear
		/// <summary>Clears the Layers from all LLayer</summary>
		public void Clear()
		{
			string node = string.Format("{0}/{1}", m_path, LAYER_SUBPATH);
			// Removes every Layer element; the compressed attribute on Layers stays.
			m_tree.RemoveNodes(node);
		}
		#endregion
		#region RemoveAt
		/// <summary>Removes the Layer at the given index.</summary>
		/// <param name="index">Index of the Layer to be removed.</param>
		public void RemoveAt(int index)
		{
			// The index is zero-based; an index past the end matches no node.
			string node = string.Format("{0}/{1}[position()={2}]", m_path, LAYER_SUBPATH, index+1);
			m_tree.RemoveNodes(node);
		}
		#endregion

		/// <summary>Initialize LLayers</summary>
		/// <remarks>Sets the following subnodes :
		/// compressed (attribute)
		/// </remarks>
		internal override void Init()
		{
			// Layers start out marked as not compressed.
			m_tree.CreateTextAttribute(m_path, COMPRESSED_SUBPATH, false.ToString(Calbelia.Pen.Utils.LResManager.InternalFormat));
		}
	}
}
