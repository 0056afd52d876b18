/*
 * Export sharpening strengths, from None at 0 to High at 3.
 */
using System;

namespace Common.Infrastructure.DataModels.Export.Enums {
    [Serializable]
    public enum SharpenTypes {
        None,

        Low,

        Medium,

        High,
    }
}
