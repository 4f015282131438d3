using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
using System.Collections.Specialized;

using Calbelia.Pen.Utils;

namespace Calbelia.Pen.Document
{
	/// <summary>
	/// Summary description for LDocument.
	/// </summary>
	public sealed class LDocument
	{
		private const string m_path = "/Doc";

		private const string FILE_VERSION_1_0 = "1.0";
		/// <summary>
		/// File versions supported by this implementation
		/// </summary>
		private static string[] SUPPORTED_FILE_VERSIONS = { FILE_VERSION_1_0 };

		internal const string DOC_SUBPATH = "Doc";
		internal const string VERS_SUBPATH = "version";
		internal const string PAPER_SUBPATH = "Paper";
		internal const string ICR_SUBPATH = "Icr";
		internal const string IMAGE_SUBPATH = "Image";
		internal const string LAYERS_SUBPATH = "Layers";
		internal const string HIST_SUBPATH = "History";
		internal const string EDITABLE_EMBEDDED_TAGS_SUBPATH = "EditEmbedTags";

		internal const string MANAGED_SUBPATH = "isManaged";

		internal const string PAD_FILE_PROVIDED_SUBPATH = "PadFileProvided";

		private Tree	m_tree;
		private string[] m_attachedFileList = new string[0];

		/// <summary>
		/// Creates a Document object based upon an existing file.
		/// </summary>
		/// <param name="file">Name of the file.</param>
		/// <returns>The created .net Doc object.</returns>
		public LDocument( string fileName	)
		{
			m_tree = new Tree( fileName );
		}

		/// <summary>
		/// Creates a new empty Document object.
		/// </summary>
		/// <returns>The created .net Doc object.</returns>
		public LDocument( )
		{
			m_tree = new Tree();
			Init();
		}

		public FileAttributes GetAttributes()
		{
			FileAttributes fa = 0;

			// A document with no file name reports no attributes (0) instead of asking the file
			// system.
			if (this.FileName.Length > 0)
			{
                fa = File.GetAttributes(this.FileName);
			}
			return fa;
		}
		/// <summary>
		/// Checks if the document is well formed.
		/// </summary>
		public bool IsWellFormed
		{
			get { return m_tree.IsWellFormed; }
		}

		/// <summary>
		/// Checks if the version of the document is supported
		/// by the underlying implementation.
		/// </summary>
		public bool VersionIsSupported
		{
			get { return SupportVersion( this.Version ); }
		}

		/// <summary>
		/// Checks if the specified document xml version is supported
		/// by the underlying implementation.
		/// </summary>
		public static bool SupportVersion( string version )
		{
			bool supported = false;
			foreach( string vers in SUPPORTED_FILE_VERSIONS )
			{
				if ( vers == version  )
				{
					supported = true;
					break;
				}
			}
			return supported;
		}

		/// <summary>
		/// Gets the file name.
		/// </summary>
		public string FileName
		{
			get { return m_tree.FileName; }
		}

		/// <summary>
		/// Gets or sets the list of the files attached to the document (.obj counterpart, etc.).
		/// </summary>
		public string[] AttachedFileList
		{
			get
			{
				string[] afl = null;
				// The setter accepts null; the getter then hands back an empty array.
				if (m_attachedFileList == null)
				{
					afl = new string[0];
				}
				else
				{
					afl = m_attachedFileList;
				}
				return afl;
			}
			set { m_attachedFileList = value; }
		}

		/// <summary>
		/// Synchronize the internal XML tree with the corresponding
		/// session file with the specified name.
		/// </summary>
		/// <param name="fileName">The name of the file.</param>
		/// <returns>true on success, false on failure.</returns>
		public bool Save( string fileName )
		{
			return m_tree.Save( fileName );
		}

		/// <summary>
		/// Synchronize the internal XML tree with the corresponding session file.
		/// The save operation may work only for documents with an associated file name.
		/// </summary>
		public void Save()
		{
			m_tree.Save();
		}

		/// <summary>
		/// Gets or replaces the content of the XML tree.
		/// </summary>
		public string XmlTree
		{
			get { return m_tree.Xml; }
			set { m_tree.Xml = value; }
		}

		/// <summary>
		/// Based upon the current state of the strokes collections, updates the statistics stored
		/// in the paper- & history-dependent nodes of the XML tree.
		/// </summary>
		public void UpdateTimeStampsAfterChangingStrokes()
		{
			int i=0;

			// One maximum per paper area, indexed in the same order as Paper.GetAreas(); an area
			// with no strokes on any layer keeps zero.
			decimal[] max = new decimal[Paper.Areas.Count];
			decimal min = 0;

			string[] areas = Paper.GetAreas();

			DateTime oldEpoch = new DateTime(1970, 1, 1, 0, 0, 0);

			for (int l = Layers.Count, k = 0; k < l; k++)
			{
				i = 0;
				for ( ; i < areas.GetLength(0); i++)
				{
					LArea area = Layers[k].Areas.Area(areas[i]);
					if (area.Exists())
					{
                        decimal fi, la;
                        area.Strokes.GetInterval(out fi, out la);

						if (la > max[i])
							max[i] = la;
						// Zero counts as "not yet set", so a stroke interval that really starts at
						// zero never becomes the minimum.
						if (fi != 0 && (min == 0 || fi < min))
							min = fi;
					}
				}
			}

			i=0;
			// Writes every area's Last value, including zero for areas with no strokes, so earlier
			// values are overwritten.
			foreach (decimal val in max)
			{
				Paper.Areas[i].Last = val;
				i++;
			}

            TimeSpan span;
			// With no strokes at all, History.Created is left unchanged.
			if (min != 0)
			{
				// The earliest stroke value is read as whole seconds since 1970-01-01 and
				// converted to local time; e.g. 86400 gives 1970-01-02 00:00 before the time zone
				// shift. Convert.ToInt32 rounds, so a fractional second is not kept.
				span = new System.TimeSpan( 0, 0, 0, Convert.ToInt32( min, LResManager.InternalFormat ) );
				oldEpoch += span; //new  epoch date

				History.Created = TimeZone.CurrentTimeZone.ToLocalTime(oldEpoch);
			}
		}

		#region Initialization

		/// <summary>
		/// The attributes and the child elements have to exist before each sub-object's Init,
		/// because those objects are built on these paths.
		/// </summary>
		internal void Init()
		{
			m_tree.Init();
			m_tree.CreateTextAttribute( m_path, VERS_SUBPATH, FILE_VERSION_1_0 );
			m_tree.CreateTextAttribute( m_path, MANAGED_SUBPATH, Convert.ToString(true, LResManager.InternalFormat));
			m_tree.CreateTextAttribute( m_path, PAD_FILE_PROVIDED_SUBPATH, Convert.ToString(false, LResManager.InternalFormat));

			m_tree.CreateElement	(	m_path,	PAPER_SUBPATH );
			m_tree.CreateElement	(	m_path,	HIST_SUBPATH );
			m_tree.CreateElement	(	m_path,	EDITABLE_EMBEDDED_TAGS_SUBPATH );
			m_tree.CreateElement	(	m_path,	ICR_SUBPATH ); 
			m_tree.CreateElement	(	m_path,	IMAGE_SUBPATH ); 
			m_tree.CreateElement	(	m_path,	LAYERS_SUBPATH );

			Paper.Init();
			History.Init();
			EditableEmbeddedTags.Init();
			Icr.Init();
			Image.Init();
			Layers.Init();
		}
		#endregion

		#region Manifest

		public bool IsManaged
		{
			get
			{
				// The tree is addressed by XPath; '@' selects the attribute on the Doc element.
				String path  = m_path + '/' + '@' + LDocument.MANAGED_SUBPATH;
				bool isManaged=false;
				try
				{
					// Files without this attribute, or with an unparsable value, read as false.
					isManaged=(Convert.ToBoolean(m_tree.GetNodeText( path ),LResManager.InternalFormat));
				}
				catch(Exception) { /* Loaded an old file format */ }
				return isManaged;
			}

			set
			{
				String path  = m_path + '/' + '@' + LDocument.MANAGED_SUBPATH;
				// Written with bool.ToString() ("True"/"False"), which the getter parses back.
				m_tree.SetNodeText( path, value.ToString() );
			}
		}

		public bool PadFileProvided
		{
			get
			{
				String path  = m_path + '/' + '@' + LDocument.PAD_FILE_PROVIDED_SUBPATH;
				bool pfp = false;
				try
				{
					pfp = (Convert.ToBoolean(m_tree.GetNodeText( path ),LResManager.InternalFormat));
				}
				catch(Exception) { /* Loaded an old file format */ }
				return pfp;
			}

			set
			{
				String path  = m_path + '/' + '@' + LDocument.PAD_FILE_PROVIDED_SUBPATH;
				m_tree.SetNodeText( path, value.ToString() );
			}
		}
		#endregion
		#region Properties

		/// <summary>
		/// Gets the xml schema version currently used by this document.
		/// </summary>
		public string Version
		{
			get
			{
                string path = m_path + '/' + '@' + VERS_SUBPATH;
				return m_tree.GetNodeText( path );
			}
		}

		/// <summary>
		/// Gets the paper object owned by this document object.
		/// </summary>
		public LPaperInfo Paper
		{
			get
			{
                // A new wrapper is created on every access; all state lives in the shared tree, so
                // wrappers see each other's changes.
                string path = m_path + '/'+ PAPER_SUBPATH;
				return new LPaperInfo( ref m_tree, path );
			}
		}

		/// <summary>
		/// Gets the history object owned by this document object.
		/// </summary>
		public LHistory History
		{
			get
			{
                string path = m_path + '/' + HIST_SUBPATH;
				return new LHistory( ref m_tree, path );
			}
		}

		/// <summary>
		/// Gets the Editable Embedded Tags object owned by this document object.
		/// </summary>
		public LEditableEmbeddedTags EditableEmbeddedTags
		{
			get
			{
                string path = m_path + '/' + EDITABLE_EMBEDDED_TAGS_SUBPATH;
				return new LEditableEmbeddedTags( ref m_tree, path );
			}
		}

		/// <summary>
		/// Gets the Icr object owned by this document object.
		/// </summary>
		public LIcr Icr
		{
			get
			{
                string path = m_path + '/' + ICR_SUBPATH;
				return new LIcr( ref m_tree, path );
			}
		}

		/// <summary>
		/// Gets the background image object owned by this document object.
		/// </summary>
		public LImage Image
		{
			get
			{
                string path = m_path + '/' + IMAGE_SUBPATH;
				return new LImage( ref m_tree, path );
			}
		}

		/// <summary>
		/// Gets the ink layers owned by this document object.
		/// </summary>
		public LLayers Layers
		{
			get
			{
                string path = m_path + '/' + LAYERS_SUBPATH;
				return new LLayers( ref m_tree, path );
			}
		}
		#endregion

		#region static methods

		/// <summary>
		/// Gets identity informations from a document file.
		/// </summary>
		public static bool GetIdentity( string fileName, out string address, out string penId, out string bookNumber, out string ioLocalGuid, out string version )
		{
			bool success = false;
			XmlTextReader reader = null;

			// initialize what must be read from the doc file.
			address = string.Empty;
			penId = string.Empty;
			bookNumber = string.Empty;
			ioLocalGuid = string.Empty;
			version = string.Empty;

			try
			{
				reader = new XmlTextReader( fileName );
				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.None;
				while ( reader.Read() )
				{
					// Each matching element's text is read until the end tag of Identity, where
					// the method returns early. Success requires a Doc element with a version and
					// isManaged set to true.
					switch( reader.Name )
					{
						case LDocument.DOC_SUBPATH:
							if ( !reader.MoveToAttribute( VERS_SUBPATH ) )
								throw new FileLoadException( "Error reading attribute: version", fileName );
							version = reader.Value;
							if ( !reader.MoveToAttribute( MANAGED_SUBPATH ) )
								throw new FileLoadException( "Error reading attribute: isManaged", fileName );
							// Documents not marked as managed are reported as failures, though
							// version is still filled in.
							if ( !Convert.ToBoolean( reader.Value, LResManager.InternalFormat ) )
								throw new FileLoadException( "Error reading attribute: isManaged", fileName );

							success = true;
							break;
						case "Identity":
							if ( reader.NodeType != XmlNodeType.EndElement )
								break;
							reader.Close();
							return success;
						case "Address":
							address = reader.ReadString();
							break;
						case "PenId":
							penId = reader.ReadString();
							break;
						case "CopyNb":
							bookNumber = reader.ReadString();
							break;
						case "IoLocalGuid":
							ioLocalGuid = reader.ReadString();
							break;
					}
				}
			}
			catch (Exception)
			{
				success = false;
			}
			finally
			{
				if( reader != null )
					reader.Close();
			}
			return success;
		}

		/// <summary>
		/// Gets the document icr fields from a document file.
		/// </summary>
		public static string[] GetIcrFields(string fileName, string[] names)
		{
			XmlTextReader reader = null;
			// Fields that are not found, or are lost to a read error, stay null.
			string[] values = new string[names.GetLength( 0 )];

			try
			{
				reader = new XmlTextReader( fileName );
				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.None;
				bool higherNodeCrossed = false;
				int index = -1;
				string name = string.Empty;
				while ( reader.Read() )
				{
					switch( reader.Name )
					{
						case "Fields":
							if ( reader.NodeType == XmlNodeType.EndElement )
							{
								higherNodeCrossed = false;
								reader.Close();
								return values;
							}
							else if ( reader.NodeType == XmlNodeType.Element )
								higherNodeCrossed = true;
							break;
						case "Field":
							if ( higherNodeCrossed && reader.NodeType == XmlNodeType.Element )
							{
								if ( !reader.MoveToAttribute( "name" ) )
									throw new FileLoadException( "Error reading attribute: name", fileName );
								else
								{
									name = reader.Value;
									// Linear search for the field name among the requested names;
									// names not asked for reset the state so their Text is
									// skipped.
									for (index = 0; index < names.GetLength( 0 ) && name != names[index]; index++) ;
									if (index >= names.GetLength( 0 ) )
									{
										name = string.Empty;
										index = -1;
									}
								}
							}
							break;
						case "Text":
							// Only the first Text after a requested Field is stored; later ones
							// are ignored until another requested Field is seen.
							if ( higherNodeCrossed && name.Length > 0 )
							{
								values[index] = reader.ReadString();
								name = "";
								index = -1;
							}
							break;
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				if( reader != null )
					reader.Close();
			}
			return values;
		}

		/// <summary>
		/// Gets the document image from a document file.
		/// </summary>
		public static byte[] GetImage(string fileName)
		{
			XmlTextReader reader = null;
			byte[] content = null;
			try
			{
				reader = new XmlTextReader( fileName );
				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.None;
				bool higherNodeCrossed = false;
				bool loop = true;
				// Read() runs before the loop flag is tested, so one more node is consumed after
				// the end of Image.
				while ( reader.Read() && loop )
				{
					switch( reader.Name )
					{
						case LDocument.IMAGE_SUBPATH:
							if ( reader.NodeType == XmlNodeType.EndElement )
							{
								higherNodeCrossed = false;
								loop = false;
							}
							else if ( reader.NodeType == XmlNodeType.Element )
								higherNodeCrossed = true;
							break;
						case "Content":
							if ( higherNodeCrossed )
								content = Convert.FromBase64String( reader.ReadString() );
							break;
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				if( reader != null )
					reader.Close();
			}
			return content;
		}

		/// <summary>
		/// Gets the document preview from a document file.
		/// </summary>
		public static DocumentConst.PreviewFormat GetPreview(string fileName, out Image previewImage)
		{
			DocumentConst.PreviewFormat format = DocumentConst.PreviewFormat.NONE;
			previewImage = null;
			try
			{
				XmlTextReader	reader	= null;
				byte[]			content	= null;
				
				try
				{
					reader = new XmlTextReader( fileName );
					reader.XmlResolver = null;
					reader.WhitespaceHandling = WhitespaceHandling.None;
					bool higherNodeCrossed = false;
					bool loop = true;
					while ( reader.Read() && loop )
					{
						switch( reader.Name )
						{
							case IMAGE_SUBPATH:
								if ( reader.NodeType == XmlNodeType.EndElement )
								{
									higherNodeCrossed = false;
									loop              = false;
								}
								else if ( reader.NodeType == XmlNodeType.Element )
									higherNodeCrossed = true;
								break;
							case "Content":
								if ( higherNodeCrossed )
								{
									content = Convert.FromBase64String( reader.ReadString() );
									//Notepad file contains constant line of previews, to save open time
									if( content.Length == 0 )
									{
										reader.Close();
										return ( DocumentConst.PreviewFormat.NONE );
									}
								}
								break;
							case "Format":
								if ( higherNodeCrossed )
								{
									string str = reader.ReadString();
									try
									{  
										// An unknown or unparsable format yields NONE, and no
										// image is built.
										format = (DocumentConst.PreviewFormat)(Convert.ToUInt32( str, LResManager.InternalFormat));
									}
									catch( System.Exception )
									{
										format = DocumentConst.PreviewFormat.NONE;
									}
								}
								break;
						}
					}
				}
				catch (Exception)
				{
				}
				finally
				{
				    if (reader != null)
				        reader.Close();
				}
			    // If no content was read, the MemoryStream constructor throws; the outer catch
			    // then returns the format with a null image.
			    MemoryStream memStrm = new MemoryStream(content);
                switch (format)
                {
                    case DocumentConst.PreviewFormat.EMF:
                        previewImage = new Metafile(memStrm);
                        break;
                    case DocumentConst.PreviewFormat.BMP:
                        previewImage = new Bitmap(memStrm);
                        break;
                    default:
                        previewImage = null;
                        break;
                }
			}
			catch (Exception){}
			return format;
		}

		/// <summary>
		/// Gets the document preview from a document file.
		/// </summary>
		public static void GetPreview(string fileName, ref Graphics grfx, Rectangle area)
		{
			Image backgroundImage;
			GetPreview(fileName, out backgroundImage);
			
			if (backgroundImage != null)
			{
				// calculate the size keeping the original proportions
				SizeF imgSize = new SizeF(
					backgroundImage.Width / backgroundImage.HorizontalResolution,
					backgroundImage.Height / backgroundImage.VerticalResolution
					);
  				
				float scale;
				// The same factor is used on both axes to keep the aspect ratio; the image is then
				// centered in the area.
				scale = (float)Math.Min(area.Width / imgSize.Width, area.Height / imgSize.Height);

				imgSize.Width *= scale;
				imgSize.Height *= scale;

				// draw the image
				grfx.DrawImage(backgroundImage, 
					area.X + (area.Width - imgSize.Width)/2, 
					area.Y + (area.Height - imgSize.Height)/2, 
					imgSize.Width, imgSize.Height);
				backgroundImage.Dispose();
			}
		}

		/// <summary>
		/// extracts last sync time, creation time and last modification time from a document file
		/// </summary>
		/// <param name="fileName">a serialized document file</param>
		/// <param name="lastSync">last sync (download) time</param>
		/// <param name="created">creation time</param>
		/// <param name="lastModified">last modification time</param>
		/// <param name="lastAction">last action time</param>
		public static void GetHistory(string fileName, out DateTime lastSync, out DateTime created, out DateTime lastModified, out RuleConst.ActionEnum lastAction)
		{
			XmlTextReader reader = null;

			lastSync = DateTime.MinValue;
			created = DateTime.MinValue;
			lastModified = DateTime.MinValue;
			// Defaults stay in place for any value that is missing or fails to parse.
			lastAction = RuleConst.ActionEnum.LAST;

			try
			{
				bool higherNodeCrossed = false;
				bool loop = true;
				reader = new XmlTextReader( fileName );
				reader.XmlResolver = null;
				// Whitespace is not skipped here, but the default branch just continues past those
				// nodes.
				while ( reader.Read() && loop )
				{
					switch( reader.Name )
					{
						default:
							continue;
						case LDocument.HIST_SUBPATH:
							if ( reader.NodeType == XmlNodeType.EndElement )
							{
								higherNodeCrossed = false;
								loop=false;
							}
							else if ( reader.NodeType == XmlNodeType.Element )
								higherNodeCrossed = true;
							continue;
						case "LastSync":
							if ( higherNodeCrossed )
							{
								try 
								{
									lastSync = Convert.ToDateTime( reader.ReadString(), LResManager.InternalFormat );
								} 
								catch (Exception) 
								{
									lastSync = DateTime.MinValue;
								}
							}
							continue;
						case "Created":
							if ( higherNodeCrossed )
							{
								try 
								{
									created = Convert.ToDateTime( reader.ReadString(), LResManager.InternalFormat );
								} 
								catch (Exception) 
								{
									created = DateTime.MinValue;
								}
							}
							continue;
						case "LastModified":
							if ( higherNodeCrossed )
							{
								try 
								{
									lastModified = Convert.ToDateTime( reader.ReadString(), LResManager.InternalFormat );
								} 
								catch (Exception) 
								{
									lastModified = DateTime.MinValue;
								}
							}
							continue;
						case "Action":
							if ( higherNodeCrossed )
								try
								{
                                    // Each Action inside History overwrites the previous one, so
                                    // the last one in the file is returned.
                                    if (reader.MoveToAttribute("id"))
										lastAction = (RuleConst.ActionEnum) (Convert.ToUInt32( reader.Value, LResManager.InternalFormat ));
								} 
								catch (Exception) 
								{
									lastAction = RuleConst.ActionEnum.LAST;
								}
							continue;
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				if( reader != null )
					reader.Close();
			}
		}

		/// <summary>
		/// extracts the editable embedded tags from a document file
		/// </summary>
		/// <param name="fileName">a serialized document file</param>
		/// <param name="activity">activity</param>
		/// <param name="marked">done box checked</param>
		/// <param name="subject">subject</param>
		/// <param name="reminder">reminder box checked</param>
		/// <param name="toRecipients">to recipients</param>
		/// <param name="toDoDueDate">to-do due date</param>
		/// <param name="calendarStartTime">calendar start time</param>
		/// <param name="calendarEndTime">calendar end time</param>
		public static void GetEditableEmbeddedTags(string fileName, out RuleConst.ActivityEnum activity, out bool marked, out string subject, out bool reminder,
			out string toRecipients, out DateTime toDoDueDate, out DateTime calendarStartTime, out DateTime calendarEndTime)
		{
			// A file that can't be read gives an empty tree, whose getters return their defaults.
			LEditableEmbeddedTags tags = new LDocument( fileName ).EditableEmbeddedTags;
			activity = tags.Activity;
			marked = tags.Done;
			subject = tags.Subject;
			reminder = tags.Reminder;
			toRecipients = tags.To;
			toDoDueDate = tags.ToDoDueDate;
			calendarStartTime = tags.CalendarStartTime;
			calendarEndTime = tags.CalendarEndTime;
		}

		/// <summary>
		/// check if an editable embedded tag has the same subject, or has the same To, or 
		/// check criteria is satisfied.
		/// </summary>
		/// <param name="fileName">a serialized document file</param>
		/// <param name="critActivities">activities bit mask to be matched</param>
		/// <param name="subjectString">subject string</param>
		/// <param name="toString">to string</param>
		/// <param name="critStatus">status bit mask to be matched</param>
		/// <returns>true if match</returns>
		private static bool MatchesEditableEmbeddedTagsCriteria(string fileName, UInt32 critActivities, string subjectString, string toString, 
			RuleConst.StatusEnum critStatus)
		{
			bool found = true;
	
			RuleConst.ActivityEnum activity;
			bool marked;
			string subject;
			bool reminder;
			string toRecipients;
 			DateTime toDoDueDate; 
			DateTime calendarStartTime; 
			DateTime calendarEndTime;

			// The search text is escaped, so it is matched literally as a case-insensitive
			// substring; an empty string matches every subject.
			Regex subjectPattern = new Regex(".*" + Regex.Escape(subjectString.ToLower()) + ".*");
			Regex toPattern = new Regex(".*" + Regex.Escape(toString.ToLower()) + ".*");

			GetEditableEmbeddedTags( fileName , out activity , out marked , out subject , out reminder , out toRecipients , out toDoDueDate , out calendarStartTime , out calendarEndTime);
					
			if (found)
			{
				Match subjectMatch = subjectPattern.Match(subject.ToLower());
				Match toMatch = toPattern.Match(toRecipients.ToLower());

				// The subject or the recipients need to match, not both.
				if (! ( subjectMatch.Success || toMatch.Success))
					found = false;
			}

            // A document with no activity still matches when the mask is NONE or LAST, even though
            // the bitwise test fails for it.
            if (found && ((uint)activity & critActivities) == 0)
			{
				if ( ! (activity == RuleConst.ActivityEnum.NONE && (critActivities == (uint)RuleConst.ActivityEnum.LAST || critActivities == (uint)RuleConst.ActivityEnum.NONE)))
					found = false;
			}
			if (found)
			{
				switch( critStatus )
				{
					case RuleConst.StatusEnum.MARKED : 
						if( !marked )
							found = false;
						break;
					case RuleConst.StatusEnum.NOT_MARKED : 
						if( marked )
							found = false;
						break;
					default :
						break;
				}
			}
			return found;
		}

		/// <summary>
		/// check if the criteria satisfied by history node of an document
		/// </summary>
		/// <param name="fileName">a serialized document file</param>
		/// <param name="critMinDownloadDate">min download time</param>
		/// <param name="critMaxDownloadDate">max download time</param>
		/// <param name="critMinCreationDate">min creation time</param>
		/// <param name="critMaxCreationDate">max creation time</param>
		/// <param name="critMinModificationDate">min modification time</param>
		/// <param name="critMaxModificationDate">max modification time</param>
		/// <param name="critPenId">pen id</param>
		/// <returns>true if match</returns>
		private static bool MatchesHistoryCriteria(string fileName, DateTime critMinDownloadDate, DateTime critMaxDownloadDate,
			DateTime critMinCreationDate, DateTime critMaxCreationDate,
			DateTime critMinModificationDate, DateTime critMaxModificationDate, string critPenId)
		{
			bool found = true;
	
			DateTime downloadTime;
			DateTime creationTime;
			DateTime modificationTime;
			RuleConst.ActionEnum lastAction;
                                     
			GetHistory( fileName , out downloadTime , out creationTime , out modificationTime , out lastAction);
            
			// A missing or unreadable download time (MinValue) fails the check unless both bounds
			// are left at their MinValue/MaxValue defaults.
			if (found)
				if (downloadTime < critMinDownloadDate || 
					downloadTime > critMaxDownloadDate || 
					downloadTime == DateTime.MinValue && 
					(critMinDownloadDate != DateTime.MinValue || 
					critMaxDownloadDate != DateTime.MaxValue)
					)
					found = false;
			if (found)
			{
				// An empty pen id disables this check; otherwise the file is parsed a second time
				// to read its identity.
				if (critPenId != string.Empty)
				{
					string address = string.Empty, penId = string.Empty, bookNumber = string.Empty, ioLocalGuid = string.Empty, version = string.Empty;

					GetIdentity(fileName, out address, out penId, out bookNumber, out ioLocalGuid, out version);
					if (penId != critPenId)
						found = false;
				}
			}
			if (found)
			{
				// Without a creation time in the history, the file system's creation time is used
				// instead.
				if (creationTime == DateTime.MinValue)
					creationTime = File.GetCreationTime(fileName); 
				if (creationTime < critMinCreationDate || creationTime > critMaxCreationDate)
					found = false;
			}
			if (found)
			{
				// Without a modification time in the history, the file's last write time is used
				// instead.
				if (modificationTime == DateTime.MinValue)
					modificationTime = File.GetLastWriteTime(fileName); 
				if (modificationTime < critMinModificationDate || modificationTime > critMaxModificationDate)
					found = false;
			}

			return found;
		}

		/// <summary>
		/// Searches .doc files based on the specified criteria in the directory specified by
		/// <paramref name="dirPath"/> and its subdirectories. 
		/// </summary>
		/// <param name="dirPath">search directory</param>
		/// <param name="critNamePattern">search pattern supporting UNIX / Win 32 wild cards(* and ?)</param>
		/// <param name="critActivities">activities bit mask to be matched</param>
		/// <param name="subjectString">subject string to be contained (not case sensitive)</param>
		/// <param name="toString">toString to be contained (not case sensitive)</param>
		/// <param name="critStatus">status bit mask to be matched</param>
		/// <param name="critMinDownloadDate">min download time</param>
		/// <param name="critMaxDownloadDate">max download time</param>
		/// <param name="critMinCreationDate">min creation time</param>
		/// <param name="critMaxCreationDate">max creation time</param>
		/// <param name="critMinModificationDate">min modification time</param>
		/// <param name="critMaxModificationDate">max modification time</param>
		/// <param name="critPenId">pen id</param>
		/// <returns>array of found file name with full path</returns>
		public static string[] Search(string dirPath, string critNamePattern, UInt32 critActivities, string subjectString, string toString,
			RuleConst.StatusEnum critStatus,
			DateTime critMinDownloadDate,
			DateTime critMaxDownloadDate, DateTime critMinCreationDate,
			DateTime critMaxCreationDate, DateTime critMinModificationDate,
			DateTime critMaxModificationDate, string critPenId)
		{
			StringCollection files = new StringCollection();
			char [] trimChars = new char[] {' '};
			// Only trailing spaces are removed; a trailing path separator is kept.
			string dir = dirPath.TrimEnd(trimChars);
			Search(ref files, dir, critNamePattern, critActivities, subjectString, toString, critStatus,
				critMinDownloadDate, critMaxDownloadDate, critMinCreationDate, critMaxCreationDate,
				critMinModificationDate, critMaxModificationDate, critPenId);

			string[] foundFiles;
			foundFiles = new string[files.Count];

			int i = 0;
			foreach(string fileName in files)
			{
				foundFiles[i] = fileName;
				i++;
			}
			return foundFiles;
		}

		/// <summary>
		/// Searches .doc files based on the specified criteria in the directory specified by
		/// <paramref name="dirPath"/> and its subdirectories. 
		/// </summary>
		/// <param name="dirPath">search directory</param>
		/// <param name="critNamePattern">search pattern supporting UNIX / Win 32 wild cards(* and ?)</param>
		/// <param name="critActivities">activities bit mask to be matched</param>
		/// <param name="subjectString">subject string to be contained (not case sensitive)</param>
		/// <param name="toString">toString to be contained (not case sensitive)</param>
		/// <param name="critStatus">status bit mask to be matched</param>
		/// <param name="critMinDownloadDate">min download time</param>
		/// <param name="critMaxDownloadDate">max download time</param>
		/// <param name="critMinCreationDate">min creation time</param>
		/// <param name="critMaxCreationDate">max creation time</param>
		/// <param name="critMinModificationDate">min modification time</param>
		/// <param name="critMaxModificationDate">max modification time</param>
		/// <param name="critPenId">pen id</param>
		private static void Search(ref StringCollection files, string dirPath, string critNamePattern, UInt32 critActivities, string subjectString, string toString,
			RuleConst.StatusEnum critStatus, DateTime critMinDownloadDate,
			DateTime critMaxDownloadDate, DateTime critMinCreationDate, DateTime critMaxCreationDate,
			DateTime critMinModificationDate, DateTime critMaxModificationDate, string critPenId)
		{
			// Any failure, such as an inaccessible folder, ends the search of this folder and its
			// subfolders without error, keeping matches already added.
			try
			{
				// First, process all the files directly under this folder
				string [] fileNames = Directory.GetFiles(dirPath, critNamePattern);
				foreach(string fileName in fileNames)
				{
					bool found = true;
					// Tag criteria come first; the history check, which may reread the file, only
					// runs for files that passed them.
					if (found)
						found = MatchesEditableEmbeddedTagsCriteria( fileName, critActivities, subjectString, toString, critStatus);
					if (found)
						found = MatchesHistoryCriteria( fileName, critMinDownloadDate, critMaxDownloadDate, critMinCreationDate, critMaxCreationDate, 
							critMinModificationDate, critMaxModificationDate, critPenId);
					if (found) 
						files.Add(fileName);
				}

				// Recurse into subdirectories of this directory
				string [] subDirs = Directory.GetDirectories(dirPath, "*");
				foreach(string subDir in subDirs)
					Search(ref files, subDir, critNamePattern, critActivities, subjectString, toString, critStatus,
						critMinDownloadDate, critMaxDownloadDate, critMinCreationDate, critMaxCreationDate, 
						critMinModificationDate, critMaxModificationDate, critPenId);
			}
			catch(Exception)
			{
				// Swallow this exception
			}
		}

		#endregion
	}
}
