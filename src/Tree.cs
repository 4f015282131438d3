using System;
using System.IO;
using System.Xml;

namespace Calbelia.Pen.Document
{
	/// <summary>
	/// Encapsulates the document tree.
	/// </summary>
	public sealed class Tree
	{
		private XmlDocument m_doc;
		private string m_fileName = string.Empty;
		private bool m_isWellFormed = false;

		public Tree()
		{
			m_doc = new XmlDocument();
			// No resolver, so loading never fetches external DTDs or entities.
			m_doc.XmlResolver = null;
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="penDocFileName">Document file name.</param> 
		public Tree(string penDocFileName)
		{
			m_doc = new XmlDocument();
			m_doc.XmlResolver = null;
			// Kept so the parameterless Save can write back to the file that was loaded.
			m_fileName = new string(penDocFileName.ToCharArray());

			try
			{
				// Whitespace is dropped on load so that text nodes between elements do not count
				// as children.
				m_doc.PreserveWhitespace = false;

				m_doc.Load(penDocFileName);

				m_isWellFormed = true;
			}
			catch (XmlException)
			{
				// A failed load leaves an empty document; callers check IsWellFormed rather than
				// catching.
				m_isWellFormed = false;
			}
			catch (Exception)
			{
				m_isWellFormed = false;
			}
		}

		/// <summary>
		/// True if and only document is well-formed.
		/// </summary>
		internal bool IsWellFormed
		{
			get
			{
				return m_isWellFormed;
			}
		}

		/// <summary>
		/// Document xml.
		/// </summary>
		internal string Xml
		{
			get
			{
				return m_doc.InnerXml;
			}
			set
			{
				m_doc.InnerXml = value;
			}
		}

		/// <summary>
		/// Sets Xml.
		/// </summary>
		/// <param name="nodePath">Node path.</param>
		/// <param name="xml">Xml.</param>
		internal void SetXml(string nodePath, string xml)
		{
			XmlNode node = m_doc.SelectSingleNode(nodePath);
			if (node != null)
			{
				node.InnerXml = xml;
			}
		}

		/// <summary>
		/// Gets one Xml.
		/// </summary>
		/// <param name="nodePath">Node path.</param>
		/// <returns>Xml.</returns>
		internal string GetXml(string nodePath)
		{
			string xml = string.Empty;
			XmlNode node = m_doc.SelectSingleNode(nodePath);
			if (node != null)
			{
				xml = node.InnerXml;
			}
			return xml;
		}

		/// <summary>
		/// Save document to a file.
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <returns>True if and only if save is without error.</returns>
		public bool Save(string fileName)
		{
			try
			{
				// Set to true before saving, so the file is written without added indentation.
				m_doc.PreserveWhitespace = true;
				m_doc.Save(fileName);
				m_fileName = fileName;
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Save document the current filename stored.
		/// </summary>
		public void Save()
		{
			// Does nothing for a tree built without a file name and never saved under one.
			if (m_fileName.Length > 0)
			{
				m_doc.PreserveWhitespace = true;
				m_doc.Save(m_fileName);
			}
		}

		/// <summary>
		/// Document filename.
		/// </summary>
		internal string FileName
		{
			get
			{
				return m_fileName;
			}
		}

		/// <summary>
		/// Create a tag element.
		/// </summary>
		/// <param name="parentNodePath">Parent node path.</param>
		/// <param name="name">Element name.</param>
		public void CreateElement(string parentNodePath, string name)
		{
			// Every write helper except CreateTextAttribute silently ignores a path that matches
			// nothing.
			XmlNode node = m_doc.SelectSingleNode(parentNodePath);
			if (node != null)
			{
				XmlElement el = m_doc.CreateElement(name);
				// Appended as the last child, which is why positional paths like [position()=n+1]
				// locate a new element.
				node.AppendChild(el);
			}
		}
	
		/// <summary>
		/// Create a tag element and its content.
		/// </summary>
		/// <param name="parentNodePath">Parent node path.</param>
		/// <param name="name">Element name.</param>
		/// <param name="text">Element contents.</param>
		public void CreateTextElement(string parentNodePath, string name, string text)
		{
			XmlNode node = m_doc.SelectSingleNode(parentNodePath);
			if (node != null)
			{
				XmlElement el = m_doc.CreateElement(name);
				el.InnerText = text;
				node.AppendChild(el);
			}
		}

		/// <summary>
		/// Set element contents.
		/// </summary>
		/// <param name="nodePath">Node path.</param>
		/// <param name="text">Element contents.</param>
		public void SetNodeText(string nodePath, string text)
		{
			XmlNode node = m_doc.SelectSingleNode(nodePath);
			if (node != null)
			{
				node.InnerText = text;
			}
		}


		/// <summary>
		/// Get element contents.
		/// </summary>
		/// <param name="nodePath">Node path.</param>
		public string GetNodeText(string nodePath)
		{
			string text = string.Empty;
			XmlNode node = m_doc.SelectSingleNode(nodePath);
			if (node != null)
			{
				text = node.InnerText;
			}
			return text;
		}

		/// <summary>
		/// Get element contents for many nodes.
		/// </summary>
		/// <param name="nodesPath">Nodes path.</param>
		public string[] GetTexts(string nodesPath)
		{
			XmlNodeList nodes = m_doc.SelectNodes(nodesPath);

			// Returns an empty array when nothing matches; order is document order.
			string[] texts = new string[nodes.Count];

			int i = 0;
			foreach (XmlNode node in nodes)
			{
				texts[i] = node.InnerText;
				i++;
			}
			return texts;
		}

		/// <summary>
		/// Creates text attribute.
		/// </summary>
		/// <param name="nodePath">Node path.</param>
		/// <param name="name">Attribute name.</param>
		/// <param name="text">Attribute contents.</param>
		public void CreateTextAttribute(string nodePath, string name, string text)
		{
			XmlNode node = m_doc.SelectSingleNode(nodePath);
			XmlAttribute att = m_doc.CreateAttribute(name);
			att.Value = text;
			node.Attributes.Append(att);
		}

		/// <summary>
		/// True if and only if node has child nodes.
		/// </summary>
		/// <param name="nodePath">Node path.</param>
		public bool HasChildNodes(string nodePath)
		{
			bool hasChildNodes = false;
			XmlNode node = m_doc.SelectSingleNode(nodePath);
			if (node != null)
			{
				hasChildNodes = node.HasChildNodes;
			}
			return hasChildNodes;
		}

		/// <summary>
		/// True if and only if node has attributes.
		/// </summary>
		/// <param name="nodePath">Node path.</param>
		public bool HasAttributes(string nodePath)
		{
			bool hasAttributes = false;
			XmlNode node = m_doc.SelectSingleNode(nodePath);
			if (node != null)
			{
				hasAttributes = node.Attributes.Count > 0;
			}
			return hasAttributes;
		}

		/// <summary>
		/// Counts child nodes.
		/// </summary>
		/// <param name="nodePath">Node path.</param>
		/// <returns>Child count.</returns>
		public int CountChildNodes(string nodePath)
		{
			// -1 means the node does not exist, not that it is empty; a caller looping to Count
			// runs no iterations.
			int count = -1;
			XmlNode node = m_doc.SelectSingleNode(nodePath);
			if (node != null)
			{
				// Counts every child node, not only Stroke elements.
				count = node.ChildNodes.Count;
			}
			return count;
		}

		/// <summary>
		/// Exists node?
		/// </summary>
		/// <param name="nodePath">Node path.</param>
		/// <returns>True if and only node exists.</returns>
		public bool Exists(string nodePath)
		{
			XmlNode node = m_doc.SelectSingleNode(nodePath);
			return node != null;
		}

		/// <summary>
		/// Removes element contents from a node.
		/// </summary>
		/// <param name="nodePath">Node path.</param>
		public void RemoveAllChildren(string nodePath)
		{
			XmlNode node = m_doc.SelectSingleNode(nodePath);
			if (node != null)
			{
				node.RemoveAll();
			}
		}

		/// <summary>
		/// Removes node and its contents.
		/// </summary>
		/// <param name="nodesPath">Node path.</param>
		public void RemoveNodes(string nodesPath)
		{
			XmlNodeList nodes = m_doc.SelectNodes(nodesPath);
			if (nodes != null)
			{
				// The matched list is a snapshot, so removing nodes during the loop does not skip
				// entries.
				foreach (XmlNode node in nodes)
				{
					XmlNode parent = node.ParentNode;
					parent.RemoveChild(node);
				}
			}
		}

		/// <summary>
		/// Initializes.
		/// </summary>
		internal void Init()
		{
			XmlNode child;

			// The declaration has to come first, followed by the comment, and then the single root
			// element Doc.
			child = m_doc.CreateXmlDeclaration("1.0", "UTF-8", "yes");
			m_doc.AppendChild(child);

			child = m_doc.CreateComment("Calbelia Pen Document");
			m_doc.AppendChild(child);
			child = m_doc.CreateElement("Doc");
			m_doc.AppendChild(child);

			m_isWellFormed = true;
		}
	}
}
