/*
 * Compression choices for exported images, serializable so that saved settings keep them.
 */
using System;

namespace Common.Infrastructure.DataModels.Export.Enums {
    /// <summary>
    /// A serialized value is stored as its integer, so reordering members changes what saved values
    /// mean.
    /// </summary>
    [Serializable]
    public enum CompressionTypes {
        /// <summary>
        /// Image without compression
        /// </summary>
        None,

        /// <summary>
        /// Image compressed using the LZW algorithm
        /// </summary>
        LZW,

        /// <summary>
        /// Image compressed using the RLE algorithm
        /// </summary>
        PackBits,
    }
}
