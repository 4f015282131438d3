using System;
using System.Drawing;
using System.Globalization;

namespace Calbelia.Pen.Utils
{
	/// <summary>
	/// Formats shared by the document model.
	/// </summary>
	public static class LResManager
	{
		/// <summary>
		/// Culture-independent format every stored value is written and parsed with.
		/// </summary>
		public static readonly CultureInfo InternalFormat = CultureInfo.InvariantCulture;

		/// <summary>
		/// Gets a size as display text in the user's regional number format, "W x H".
		/// </summary>
		/// <param name="size">The size.</param>
		/// <returns>e.g. "1,024 x 768" in en-US.</returns>
		public static string GetSizeUsingRegionalOptions(Size size)
		{
			return String.Format(CultureInfo.CurrentCulture, "{0:N0} x {1:N0}", size.Width, size.Height);
		}
	}
}
