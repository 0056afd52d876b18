/*
 * Two small conversions: a string to its raw UTF-16 bytes, two per character, and a bracketed
 * "width,height" text to a Size.
 */
using System;
using System.Diagnostics;
using System.Drawing;

namespace Common.Core.Helpers
{
	public static class CommonHelper
    {
		public static byte[] GetBytes(string str)
		{
			byte[] bytes = new byte[str.Length * sizeof(char)];
			System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
			return bytes;
		}

		public static Size ParseSizeFromString(string size)
		{
			try
			{
				// Drops the first and last characters, so "{640,480}" gives 640 by 480; any parse
				// failure, including a null string, returns Size.Empty.
				size = size.Substring(1, size.Length - 2);

				string[] values = size.Split(',');
				int width = int.Parse(values[0]);
				int height = int.Parse(values[1]);

				return new Size(width, height);
			}
			catch (Exception)
			{
				Trace.WriteLine("Cannot parse size from string " + size);
				return Size.Empty;
			}
		}
	}
}
