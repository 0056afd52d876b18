/*
 * Copies an effect's optional data and optional data info, so a cloned effect can change its own
 * point lists without changing the original's. Strings, paths and other data are shared.
 */
using System.Collections.Generic;
using Common.Infrastructure.Enums;

namespace Common.Core.DTO
{
	public static class CopyOptionalData
	{
		public static object Copy(object optionalData, OptionalDataTypes optionalDataType)
		{
			if (optionalDataType != OptionalDataTypes.None && optionalData is List<float> points)
			{
				return new List<float>(points);
			}

			return optionalData;
		}

		public static object CopyOptionalDataInfo(object optionalDataInfo, OptionalDataTypes optionalDataType)
		{
			return Copy(optionalDataInfo, optionalDataType);
		}
	}
}
