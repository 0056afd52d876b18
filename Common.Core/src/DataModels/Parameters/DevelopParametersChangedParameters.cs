/*
 * Carries the new value of one develop parameter together with the parameter kind it belongs to.
 */
using Common.Infrastructure.Enums;

namespace Common.Core.DataModels.Parameters
{
    public class DevelopParametersChangedParameters
    {
        public double Value { get; set; }
        public DevelopParametersEnum Type { get; set; }

        public DevelopParametersChangedParameters(double value, DevelopParametersEnum type)
        {
            Value = value;
            Type = type;
        }
    }
}
