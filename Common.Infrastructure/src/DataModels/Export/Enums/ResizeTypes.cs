/*
 * Export resize modes: actual size, one edge, or explicit dimensions.
 */
namespace Common.Infrastructure.DataModels.Export.Enums {
    public enum ResizeTypes {
        ActualSize,
        LongEdge,
        ShortEdge,
        ExplicitDimensions,
        Dimensions = ExplicitDimensions,
    }
}
