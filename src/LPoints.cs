using System;

namespace Calbelia.Pen.Document
{
	/// <summary>LPoints class.
	/// </summary>
	public sealed class LPoints : Base
	{
		internal const string XCOORDS_SUBPATH	= "X";
		internal const string YCOORDS_SUBPATH	= "Y";
		internal const string FORCES_SUBPATH	= "F";
		internal const char COORDINATE_SEPARATOR= ' ';

		#region constructor
		/// <summary>LPoints Constructor.
		/// </summary>
		/// <param name="tree">See <see cref="Tree"/></param>
		/// <param name="path">Local XPath to the LPoints node</param>
		public LPoints(ref Tree tree, string path) : base (ref tree, path)
		{
		}
		#endregion

		#region Count
		/// <summary>Integer. Number of points in the Object</summary>
		public int Count
		{
			get 
			{
				// The count comes from the X list alone; Y and F are assumed to have the same
				// length.
				int count = 0;
				string node = m_path+"/"+XCOORDS_SUBPATH; 
				string xCoords = m_tree.GetNodeText(node);
				// Empty text means no points; splitting "" would give one empty entry and a count
				// of 1.
				if (xCoords.Length > 0)
				{
					string[] tabStrXCoords = xCoords.Split(COORDINATE_SEPARATOR);
					count = tabStrXCoords.GetLength(0);
				}
				return count;
			}
		}			
		#endregion
		#region XCoords
		/// <summary>Float[] of Object x coordinates.
		/// </summary>
		public float[] XCoords
		{
			get 
			{
				float[] xCoords = new float[0];
				string node = m_path+"/"+XCOORDS_SUBPATH; 
				string xCoordsStr = m_tree.GetNodeText(node);
				if (xCoordsStr.Length > 0)
				{
					string[] tabStrXCoords = xCoordsStr.Split(COORDINATE_SEPARATOR);
					xCoords = new float[tabStrXCoords.GetLength(0)];
					int i = 0;
					foreach (string strXCoord in tabStrXCoords)
					{
						// Any token that is not a valid number throws here; this getter catches
						// nothing.
						xCoords[i++] = Convert.ToSingle (strXCoord, Calbelia.Pen.Utils.LResManager.InternalFormat);
					}
				}
				return xCoords;
			}
		}
		#endregion
		#region YCoords
		/// <summary>Float[] of Object y coordinates.
		/// </summary>
		public float[] YCoords
		{
			get
			{
				float[] yCoords = new float[0];
				string node = m_path+"/"+YCOORDS_SUBPATH; 
				string yCoordsStr = m_tree.GetNodeText(node);
				if (yCoordsStr.Length > 0)
				{
					string[] tabStrYCoords = yCoordsStr.Split(COORDINATE_SEPARATOR);
					yCoords = new float[tabStrYCoords.GetLength(0)];
					int i = 0;
					foreach(string strYCoord in tabStrYCoords)
					{
						yCoords[i++] = Convert.ToSingle (strYCoord, Calbelia.Pen.Utils.LResManager.InternalFormat);
					}
				}
				return yCoords;
			}
		}
		#endregion
		#region Forces
		/// <summary>Byte[] of strokes forces</summary>
		public byte[] Forces
		{
			get
			{
				byte[] forces = new byte[0];
				string node = m_path+"/"+FORCES_SUBPATH;
				string forcesStr = m_tree.GetNodeText(node);
				if (forcesStr.Length > 0)
				{
					string[] tabStrForces = forcesStr.Split(COORDINATE_SEPARATOR);
					forces = new byte[tabStrForces.GetLength(0)];
					int i = 0;
					foreach(string strForce in tabStrForces)
					{
						// Each force must fit a byte, 0 to 255, or Convert.ToByte throws.
						forces[i++] = Convert.ToByte (strForce, Calbelia.Pen.Utils.LResManager.InternalFormat);
					}
				}
				return forces;
			}
		}

		/// <summary>
		/// Appends the points to those already stored.
		/// </summary>
		public void Add (float[] xCoords, float[] yCoords, byte[] forces)
		{
			int count = this.Count;
			// Arrays of different lengths are ignored silently and nothing is written.
			if (xCoords.GetLength(0) == yCoords.GetLength(0) &&
				yCoords.GetLength(0) == forces.GetLength(0))
			{
				// A failure while formatting leaves all three lists unchanged, since nothing is
				// written until every value is converted.
				try
				{
					string[] xCoordsStr = new string[xCoords.GetLength(0)];
					string[] yCoordsStr = new string[yCoords.GetLength(0)];
					string[] forcesStr = new string[forces.GetLength(0)];
					for (int i = 0; i < xCoords.GetLength(0); i++)
					{
						xCoordsStr[i] = Convert.ToString(xCoords[i], Calbelia.Pen.Utils.LResManager.InternalFormat);
						yCoordsStr[i] = Convert.ToString(yCoords[i], Calbelia.Pen.Utils.LResManager.InternalFormat);
						forcesStr[i]  = Convert.ToString(forces[i], Calbelia.Pen.Utils.LResManager.InternalFormat);
					}
					// New points go after the stored ones; empty arrays leave them as they are.
					string node = m_path+"/"+XCOORDS_SUBPATH;
					string text = string.Join(COORDINATE_SEPARATOR.ToString(), xCoordsStr);
					if (count > 0)
						text = (m_tree.GetNodeText(node) + COORDINATE_SEPARATOR + text).TrimEnd(COORDINATE_SEPARATOR);
					m_tree.SetNodeText(node, text);
					node = m_path+"/"+YCOORDS_SUBPATH;
					text = string.Join(COORDINATE_SEPARATOR.ToString(), yCoordsStr);
					if (count > 0)
						text = (m_tree.GetNodeText(node) + COORDINATE_SEPARATOR + text).TrimEnd(COORDINATE_SEPARATOR);
					m_tree.SetNodeText(node, text);
					node = m_path+"/"+FORCES_SUBPATH;
					text = string.Join(COORDINATE_SEPARATOR.ToString(), forcesStr);
					if (count > 0)
						text = (m_tree.GetNodeText(node) + COORDINATE_SEPARATOR + text).TrimEnd(COORDINATE_SEPARATOR);
					m_tree.SetNodeText(node, text);
				}
				catch {}
			}
		}
		#endregion
		#region Translate
		/// <summary>Moves every point by the given offsets; the forces are kept.</summary>
		/// <param name="deltaX">Offset added to each x coordinate.</param>
		/// <param name="deltaY">Offset added to each y coordinate.</param>
		public void Translate(float deltaX, float deltaY)
		{
			float[] xCoords = this.XCoords;
			float[] yCoords = this.YCoords;
			for (int i = 0; i < xCoords.GetLength(0); i++)
				xCoords[i] += deltaX;
			for (int i = 0; i < yCoords.GetLength(0); i++)
				yCoords[i] += deltaY;
			// Emptying X makes Count 0, so Add writes the moved points in place of the old ones.
			m_tree.SetNodeText(m_path+"/"+XCOORDS_SUBPATH, string.Empty);
			Add(xCoords, yCoords, this.Forces);
		}
		#endregion

		/// <summary>Initialize LPoints</summary>
		/// <remarks>Sets the folowing subnodes :
		/// X, Y, F
		/// </remarks>
		internal override void Init()
		{
			// Empty X, Y and F nodes give a Count of 0 and empty arrays.
			m_tree.CreateElement(m_path, XCOORDS_SUBPATH);
			m_tree.CreateElement(m_path, YCOORDS_SUBPATH);
			m_tree.CreateElement(m_path, FORCES_SUBPATH);
		}
	}
}
