namespace Calbelia.Pen.Document
{
	/// <summary>LIcrField list. A collection (indexer) already parsed.</summary>
	/// <remarks>LIcrFields.
	/// </remarks>
	public sealed class LIcrFields : Base
	{
		internal const string FIELD_SUBPATH		= "Field";

		#region constructor
		/// <summary>LIcrFields Constructor.
		/// </summary>
		/// <param name="tree">See <see cref="Tree"/></param>
		/// <param name="path">Local XPath to the LIcrFields node</param>
		public LIcrFields(ref Tree tree, string path) : base (ref tree, path)
		{
		}
		#endregion

		#region Count
		/// <summary>Integer. Number of Icr fields</summary>
		public int Count
		{
			// This counts every child node of Fields, not only Field elements.
			get {return m_tree.CountChildNodes(m_path);}
		}
		#endregion
		#region Names
		/// <summary>Collection of names of unkown Icr fields</summary>
		public string[] Names
		{
			get 
			{
				string node = m_path+"/"+FIELD_SUBPATH+"/@name";
				return (m_tree.GetTexts(node));
			}
		}
		#endregion

		#region Indexer
		/// <summary>Indexer : gets a Field by index.</summary>
		public LIcrField this[int index]
		{
			get
			{
				// XPath positions start at 1, so index 0 maps to position()=1.
				string node = string.Format("{0}/{1}[position()={2}]", m_path, FIELD_SUBPATH, index+1);
				return new LIcrField(ref m_tree, node);
			}
		}
		#endregion
		#region Field
		/// <summary>Gets (a new) an Icr field according to its name</summary>
		/// <param name="name">Name of the Icr Field to get</param>
		/// <remarks>Returns an Icr field, as defined by its name.
		/// </remarks>
		public LIcrField Field(string name)
		{
			// The name goes into the XPath unescaped, so a name holding a single quote gives an
			// invalid expression.
			string node = string.Format("{0}/{1}[@name='{2}']", m_path, FIELD_SUBPATH, name);
			return new LIcrField(ref m_tree, node);
		}
		#endregion
		#region Add
		/// <summary>Add an untagged Icr field.</summary>
		/// <param name="name">Icr field name</param>
		/// <remarks>Adds a Field node to contain an untagged Icr field in the Fields collection.
		/// </remarks>
		public int Add(string name)
		{
			// The new element is appended last, so its zero-based index equals the count taken
			// before adding it.
			int index = this.Count;
			m_tree.CreateElement(m_path, FIELD_SUBPATH);
			string node = string.Format("{0}/{1}[position()={2}]", m_path, FIELD_SUBPATH, index+1);
			LIcrField field = new LIcrField(ref m_tree, node);
			// Init runs before Name is set, because Init creates the name attribute that the
			// setter writes.
			field.Init();
			field.Name = name;
			return index;
		}
		#endregion

		/// <summary>Initialize LIcrFields</summary>
		/// <remarks>Nothing to do, no new node at creation of collection.
		/// </remarks>
		internal override void Init()
		{
		}

	}
}
