/*
 * Wraps the native MiplCommon helpers: writing a finished image, or the images of a layered
 * export, to a file with the export parameters, and reading an effect's parameters by the
 * effect's name.
 */
using System.Collections.Generic;
using MiplWrapper;

namespace Common.Core.MiplModels
{
	public class CommonWrapper
	{
		private readonly MiplCommon _common;

		public CommonWrapper()
		{
			_common = new MiplCommon();
		}

		public static List<MiplParameter> GetEffectParameters(string effectName)
		{
			return MiplCommon.GetEffectParameters(effectName);
		}

		public void WriteImageToFile(MiplImage image, MiplExportParameters parameters)
		{
			_common.WriteImageToFile(image, parameters);
		}

		/// <summary>
		/// One image per layer, in layer order, written into one file.
		/// </summary>
		public void WriteImageToFile(List<MiplImage> images, MiplExportParameters parameters)
		{
			_common.WriteImageToFile(images, parameters);
		}
	}
}
