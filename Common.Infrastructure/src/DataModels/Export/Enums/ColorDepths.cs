/*
 * Bit depth choices for export, serializable so that saved export settings keep them.
 */
using System;

namespace Common.Infrastructure.DataModels.Export.Enums {
    [Serializable]
    public enum ColorDepths {
        /// <summary>
        /// 8 bits per pixel.
        /// </summary>
        Bpp8,

        /// <summary>
        /// 16 bits per pixel.
        /// </summary>
        Bpp16
    }
}
