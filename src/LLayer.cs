using System;

namespace Calbelia.Pen.Document
{
	/// <summary>LLayer class.
	/// </summary>
	public sealed class LLayer : Base
	{
		internal const string AREA_SUBPATH		= "Areas";

		#region constructor
		/// <summary>LLayer Constructor.
		/// </summary>
		/// <param name="tree">See <see cref="Tree"/></param>
		/// <param name="path">Local XPath to the LLayer node</param>
		public LLayer(ref Tree tree, string path) : base (ref tree, path)
		{
		}
		#endregion

		#region Areas
		/// <summary>Collection (indexer) of areas. A collection already parsed.</summary>
		/// <remarks>
		/// <para>Property : an indexer to get all areas and also count them. Getting Areas instanciates a
		/// LAreas but removes the types managers (not always useful).
		/// </para>
		/// </remarks>
		public LAreas Areas
		{
			get 
			{
				String node = m_path+"/"+AREA_SUBPATH;
				return new LAreas(ref m_tree, node);
			}
		}
		#endregion

		#region XmlTree
		/// <summary>Embedded XMLTree of the node</summary>
		internal string XmlTree
		{
			get { return m_tree.GetXml(m_path); }
			set { m_tree.SetXml(m_path, value); }
		}
		#endregion
		
		/// <summary>Initialize LLayer
		/// </summary>
		/// <remarks>Sets the subnode :
		/// Areas
		/// </remarks>
		internal override void Init()
		{
			// The Areas element must exist before Areas.Init can add to it.
			m_tree.CreateElement(m_path, AREA_SUBPATH);
			this.Areas.Init();
		}
	}
}
