using System;
using System.IO;

using Calbelia.Pen.Utils;

namespace Calbelia.Pen.Document
{
	/// <summary>LImage class</summary>
	/// <remarks>LImage class. Engine documentation be already provided by the anoto service. The LImage node stores a small image of the original document.
	/// Base64 encoded. Format can be bitmap or jpeg.
	/// </remarks>
	public sealed class LImage : Base
	{
		internal const string FORMAT_SUBPATH		= "Format";
		internal const string CONT_SUBPATH			= "Content";

		#region constructor
		/// <summary>LImage Constructor.
		/// </summary>
		/// <param name="tree">See <see cref="Tree"/></param>
		/// <param name="path">Local XPath to the LImage node</param>
		public LImage(ref Tree tree, string path) : base (ref tree, path)
		{
		}
		#endregion

		#region Format
		/// <summary>Preview format</summary>
		public Utils.DocumentConst.PreviewFormat Format
		{
			get
			{
				// A missing or unparsable value reads as Jpeg.
				Utils.DocumentConst.PreviewFormat format;
				string node = m_path+"/"+FORMAT_SUBPATH; 
				try
				{
					format = (Utils.DocumentConst.PreviewFormat) Convert.ToUInt32(m_tree.GetNodeText(node), Calbelia.Pen.Utils.LResManager.InternalFormat);
				}
				catch
				{
					format = Utils.DocumentConst.PreviewFormat.Jpeg;
				}
				return format;
			}
			set
			{
				string node = m_path+"/"+FORMAT_SUBPATH; 
				// Stored as the enum's unsigned numeric value, matching the getter's parse.
				m_tree.SetNodeText(node, Convert.ToUInt32(value, Calbelia.Pen.Utils.LResManager.InternalFormat).ToString(Calbelia.Pen.Utils.LResManager.InternalFormat));
			}
		}
		#endregion
		#region ImageContent
		/// <summary>Base64 Content of preview file</summary>
		public string Base64Content
		{
			get { return m_tree.GetNodeText(m_path+"/"+CONT_SUBPATH); }
			set { m_tree.SetNodeText(m_path+"/"+CONT_SUBPATH, value); }
		}
		#endregion
		#region BinaryContent
		/// <summary>Binary content of preview file</summary>
		public byte[] BinaryContent
		{
			get 
			{
				byte[] binaryContent = null;
				try
				{
					// Invalid Base64 yields null, not an empty array; callers must check for null.
					binaryContent = Convert.FromBase64String(Base64Content);
				}
				catch(Exception) {}
				return binaryContent;
			}
			set 
			{
				// A null value throws here, because ToBase64String does not accept null.
				Base64Content = Convert.ToBase64String(value);
			}
		}
		#endregion
		#region LoadFile
		/// <summary>Load a file into the LDocument.</summary>
		/// <param name="fileName">File name.</param>
		/// <param name="format">Preview format of the file.</param>
		public void LoadFile (string fileName, Utils.DocumentConst.PreviewFormat format)
		{
			// A missing or unreadable file throws to the caller; the stream is closed either way.
			using (FileStream fs = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
			{
				long size = fs.Length;
				// The whole file is read into memory at once; the cast to int limits it to
				// int.MaxValue bytes.
				byte[] fsCont = new byte[(int)size];
				// Format is written before the read, so it changes even if the content is left as
				// it was.
				Format = format;
				// Content is replaced only when one Read returns every byte; otherwise the old
				// content stays.
				if (fs.Read(fsCont, 0, (int)size) == size)
				{
					Base64Content = Convert.ToBase64String(fsCont, 0, (int)size);
				}
			}
		}
		#endregion

		/// <summary>Initialize LImage
		/// </summary>
		/// <remarks>Sets the following subnodes :
		/// Format, Content
		/// </remarks>
		internal override void Init()
		{
			m_tree.CreateElement(m_path, FORMAT_SUBPATH);
			m_tree.CreateElement(m_path, CONT_SUBPATH);
		}
	}
}
