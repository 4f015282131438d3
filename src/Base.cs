using System;

namespace Calbelia.Pen.Document
{
	/// <summary>
	/// 
	/// </summary>
	public abstract class Base
	{
		protected Tree m_tree;
		protected string m_path;

		/// <summary>
		/// 
		/// </summary>
		/// <param name="tree"></param>
		/// <param name="path"></param>
		protected Base(ref Tree tree, string path)
		{
			// The tree is shared by reference, so every wrapper built from it reads and writes the
			// same document; only the path string is copied.
			m_tree = tree;
			m_path = new string(path.ToCharArray());
		}

		/// <summary>
		/// 
		/// </summary>
		internal abstract void Init();

		/// <summary>
		/// quotes a value for use as an XPath string literal
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		protected static string ToXPathLiteral(string value)
		{
			if (value == null)
			{
				return "''";
			}
			if (value.IndexOf('\'') < 0)
			{
				return "'" + value + "'";
			}
			if (value.IndexOf('"') < 0)
			{
				return "\"" + value + "\"";
			}
			// A value holding both quote kinds is split at each single quote and rejoined with
			// concat; a'b"c becomes concat('a', "'", 'b"c').
			return "concat('" + value.Replace("'", "', \"'\", '") + "')";
		}
	}
}
