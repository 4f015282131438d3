using System;

namespace Calbelia.Pen.Document
{
	/// <summary>LPaperInfo class.
	/// </summary>
	/// <remarks> Class LPaperInfo. The paper information
	/// </remarks>
	public sealed class LPaperInfo : Base
	{
		internal const string ID_SUBPATH		= "Identity";
		internal const string ADDR_SUBPATH		= "Address";
		internal const string PEN_ID_SUBPATH	= "PenId";
		internal const string COPY_NB_SUBPATH	= "CopyNb";
		internal const string IO_LOCAL_GUID_SUBPATH	= "IoLocalGuid";
		internal const string AREAS_SUBPATH		= "AreasInfo";
		internal const string CUSTOM_ATTRIBS_SUBPATH	= "CustAttribs";
		#region constructor
		/// <summary>LPaperInfo Constructor.
		/// </summary>
		/// <param name="tree">See <see cref="Tree"/></param>
		/// <param name="path">Local XPath to the LPaperInfo node</param>
		public LPaperInfo(ref Tree tree, string path) : base (ref tree, path)
		{
		}
		#endregion

		#region Segment
		///<summary>Read only.</summary>
		///<remarks>Gets the Segment part of the Address.</remarks>
		public int Segment
		{
			get 
			{
				string node = m_path+"/"+ID_SUBPATH+"/"+ADDR_SUBPATH;
				// The address must have exactly four dot-separated parts, segment.shelf.book.page;
				// any other form gives -1.
				char[] delimiter = {'.'};
				string[] segments = m_tree.GetNodeText(node).Split(delimiter);
				int result = -1;
				try 
				{
					if (segments.GetLength(0) == 4)
						result = Convert.ToInt32(segments[0], Calbelia.Pen.Utils.LResManager.InternalFormat);
				}
				catch {}
				return result;
			}
		}
		#endregion
		#region Shelf
		///<summary>Read only.</summary>
		///<remarks>Gets the Shelf part of the Address.</remarks>
		public int Shelf
		{
			get 
			{
				string node = m_path+"/"+ID_SUBPATH+"/"+ADDR_SUBPATH;
				char[] delimiter = {'.'};
				string[] segments = m_tree.GetNodeText(node).Split(delimiter);
				int result = -1;
				try 
				{
					if (segments.GetLength(0) == 4)
						result = Convert.ToInt32(segments[1], Calbelia.Pen.Utils.LResManager.InternalFormat);
				}
				catch {}
				return result;
			}
		}
		#endregion
		#region Book
		///<summary>Read only.</summary>
		///<remarks>Gets the Book part of the Address.</remarks>
		public int Book
		{
			get 
			{
				string node = m_path+"/"+ID_SUBPATH+"/"+ADDR_SUBPATH;
				char[] delimiter = {'.'};
				string[] segments = m_tree.GetNodeText(node).Split(delimiter);
				int result = -1;
				try 
				{
					if (segments.GetLength(0) == 4)
						result = Convert.ToInt32(segments[2], Calbelia.Pen.Utils.LResManager.InternalFormat);
				}
				catch {}
				return result;
			}
		}
		#endregion
		#region Page
		///<summary>Read only.</summary>
		///<remarks>Gets the Page part of the Address.</remarks>
		public int Page
		{
			get 
			{
				string node = m_path+"/"+ID_SUBPATH+"/"+ADDR_SUBPATH;
				char[] delimiter = {'.'};
				string[] segments = m_tree.GetNodeText(node).Split(delimiter);
				int result = -1;
				try 
				{
					if (segments.GetLength(0) == 4)
						result = Convert.ToInt32(segments[3], Calbelia.Pen.Utils.LResManager.InternalFormat);
				}
				catch {}
				return result;
			}
		}
		#endregion
		#region Address
		/// <summary>Address of the original paper sheet.</summary>
		/// <remarks>Property, equivalent to the CoreAttribute.AddressAttribute flag.</remarks>
		public string Address
		{
			get 
			{
				string node = m_path+"/"+ID_SUBPATH+"/"+ADDR_SUBPATH;
				return m_tree.GetNodeText(node);
			}
			set
			{
				string node = m_path+"/"+ID_SUBPATH+"/"+ADDR_SUBPATH;
				m_tree.SetNodeText(node,value);
			}
		}
		public Int64 NumAddress
		{
			get
			{
				Int64 result = this.Shelf + (Int64)this.Segment*1000;
				result = this.Book + result*1000;
				result = this.Page + result*1000;
				return result;
			}
		}
		#endregion
		#region PenId
		/// <summary>Pen Id of the pen on which the document originally happened.</summary>
		/// <remarks>Property, equivalent to the CoreAttribute.PenIdAttribute flag.</remarks>
		public string PenId
		{
			get 
			{
				string node = m_path+"/"+ID_SUBPATH+"/"+PEN_ID_SUBPATH; 
				return m_tree.GetNodeText(node);
			}
			set
			{
				string node = m_path+"/"+ID_SUBPATH+"/"+PEN_ID_SUBPATH; 
				m_tree.SetNodeText(node, value);
			}
		}
		#endregion
		#region CopyNumber
		/// <summary>Copy number of the original paper copy.</summary>
		/// <remarks>Property, equivalent to the CoreAttribute.CopyAttribute flag.</remarks>
		public int CopyNumber
		{
			get 
			{
				string node = m_path+"/"+ID_SUBPATH+"/"+COPY_NB_SUBPATH; 
				// A missing or non-numeric copy number reads as -1.
				int copyNumber = -1;
				try
				{
					copyNumber = Convert.ToInt32(m_tree.GetNodeText(node), Calbelia.Pen.Utils.LResManager.InternalFormat);
				}
				catch {}
				return copyNumber;
			}
			set
			{
				string node = m_path+"/"+ID_SUBPATH+"/"+COPY_NB_SUBPATH; 
				m_tree.SetNodeText(node, value.ToString(Calbelia.Pen.Utils.LResManager.InternalFormat));
			}
		}
		#endregion
		#region IoLocalGuid
		/// <summary>Local IO GUID of the original paper sheet.</summary>
		/// <remarks>Property, equivalent to the CoreAttribute.IoLocalGuidAttribute flag.</remarks>
		public string IoLocalGuid
		{
			get 
			{
				string node = m_path+"/"+ID_SUBPATH+"/"+IO_LOCAL_GUID_SUBPATH; 
				return m_tree.GetNodeText(node);
			}
			set
			{
				string node = m_path+"/"+ID_SUBPATH+"/"+IO_LOCAL_GUID_SUBPATH; 
				m_tree.SetNodeText(node, value);
			}
		}
		#endregion
		#region Areas
		/// <summary>Area Info of the original paper sheet.</summary>
		/// <remarks>Property, equivalent to the CoreAttribute.AreasAttribute flag.</remarks>
		public LAreasInfo Areas
		{
			get 
			{
				string node = m_path+"/"+AREAS_SUBPATH;
				return new LAreasInfo(ref m_tree, node);
			}
		}

		///<summary>Finds all paper areas with a given type.</summary>
		///<remarks> Finds all paper areas with a given type.</remarks>
		public string[] GetAreas(Utils.DocumentConst.AreaTypeEnum areaType)
		{
			string typeAsString = string.Empty;
			// An unlisted enum value leaves the type empty and so looks for areas whose type
			// attribute is empty.
			switch (areaType)
			{
				default:
					break;
				case Utils.DocumentConst.AreaTypeEnum.Drawing:
					typeAsString = "drawing";
					break;
				case Utils.DocumentConst.AreaTypeEnum.Text:
					typeAsString = "text";
					break;
				case Utils.DocumentConst.AreaTypeEnum.Service:
					typeAsString = "service";
					break;
				case Utils.DocumentConst.AreaTypeEnum.CheckBox:
					typeAsString = "checkbox";
					break;
				case Utils.DocumentConst.AreaTypeEnum.MagicBox:
					typeAsString = "magicbox";
					break;
				case Utils.DocumentConst.AreaTypeEnum.Local:
					typeAsString = "localaction";
					break;
			}
			return GetAreas(typeAsString);
		}

		///<summary>Finds all paper areas with a given type.</summary>
		///<remarks> Finds all paper areas with a given type.
		///This "type" can be any other of the Area.Type values.</remarks>
		/// <param name="type">Area type to be found.</param> 
		public string[] GetAreas(string type)
		{
			// Selects the name attribute of each AreaInfo whose type attribute equals the given
			// text; the text is not escaped.
			string node = string.Format("{0}/{1}/{2}/@{3}[../@{4}='{5}']", m_path, AREAS_SUBPATH, "AreaInfo", "name", "type", type);
			string[] result = m_tree.GetTexts(node);
			return result;
		}
		///<summary>Finds all paper areas.</summary>
		///<remarks> Finds all paper areas.</remarks>
		public string[] GetAreas()
		{
			string node = string.Format("{0}/{1}/{2}/@{3}", m_path, AREAS_SUBPATH, "AreaInfo", "name");
			string[] result = m_tree.GetTexts(node);
			return result;
		}
		#endregion

		#region Custom Attributes
		///<summary>Attaches an empty Custom Attributes node.</summary>
		///<remarks>Creates and initializes the Custom Attributes node.</remarks>
		public void AttachCustomAttributes()
		{
			m_tree.CreateElement(m_path, CUSTOM_ATTRIBS_SUBPATH);
			string node = m_path+"/"+CUSTOM_ATTRIBS_SUBPATH;
			LCustomAttributes cas = new LCustomAttributes(ref m_tree, node);
			cas.Init();
		}

		///<summary>Get private field attribute short cut.</summary>
		///<remarks>Get private field attribute short cut.</remarks>
		public LCustomAttributes CustAttribs 
		{
			get 
			{
				string node = m_path+"/"+CUSTOM_ATTRIBS_SUBPATH; 
				return new LCustomAttributes(ref m_tree, node);
			}
		}

		///<summary>Add a Custom attribute.</summary>
		///<remarks>Add a Custom attribute.</remarks>
		///<param name="name">name of the node</param>
		///<param name="val">value of the node</param>
		public int AddCustomAttribute(string name, string val)
		{
			// Creates the custom attributes node on first use, so callers need not attach it
			// first.
			if (!CustAttribs.Exists()) AttachCustomAttributes();
			return CustAttribs.Add(name, val);
		}
		#endregion

		/// <summary>Initialize LPaperInfo</summary>
		/// <remarks>Sets the following subnodes :
		/// Identity : 
		///		 Address, PenId, CopyNb, IoLocalGuid
		/// AreasInfo
		/// </remarks>
		internal override void Init()
		{
			// Identity is created before its children, which CreateElement adds under its path.
			m_tree.CreateElement(m_path, ID_SUBPATH);
			string path = m_path+"/"+ID_SUBPATH;
			m_tree.CreateElement(path, ADDR_SUBPATH);
			m_tree.CreateElement(path, PEN_ID_SUBPATH);
			m_tree.CreateElement(path, COPY_NB_SUBPATH);
			m_tree.CreateElement(path, IO_LOCAL_GUID_SUBPATH);
			m_tree.CreateElement(m_path, AREAS_SUBPATH);
			// AreasInfo must exist before Areas.Init runs on it.
			this.Areas.Init();
		}
	}
}
