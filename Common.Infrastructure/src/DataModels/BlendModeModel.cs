/*
 * Wraps a blend mode value in a bindable item that a list can show. The constructor derives the
 * display name through BlendModeEnumConverter and an underline flag from a fixed set of modes.
 * Each setter raises a property-change notification. ToString returns the name, so a control that
 * shows items as text displays it.
 */
using System.Linq.Expressions;
using Common.Infrastructure.Common.Converter;
using Common.MVVM;
using MiplWrapper;

namespace Common.Infrastructure.DataModels
{
    public class BlendModeModel : ObservableItem
    {
        private BlendModeEnum _blendMode;
        private string _name;
        private bool _isUnderlined;

        /// <summary>
        /// Constructor
        /// </summary>
        public BlendModeModel(BlendModeEnum blendMode)
        {
            BlendMode = blendMode;
            // Name and IsUnderlined are computed only once, here, from the mode; setting BlendMode
            // later refreshes neither of them.
            Name = BlendModeEnumConverter.GetName(BlendMode);
            IsUnderlined = GetBlendModeIsUnderlined(BlendMode);
        }

        /// <summary>
        /// Real blend mode.
        /// </summary>
        public BlendModeEnum BlendMode
        {
            get { return _blendMode; }
            set
            {
                _blendMode = value;
                RaisePropertyChanged(() => BlendMode);
            }
        }

        /// <summary>
        /// A name of the blend mode.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// The status if the blend mode has to be displayed underlined or not.
        /// </summary>
        public bool IsUnderlined
        {
            get { return _isUnderlined; }
            set
            {
                _isUnderlined = value;
                RaisePropertyChanged(() => IsUnderlined);
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Only ColorBurn, LinearBurn, HardLight and PinLight return true; every other value,
        /// unknown ones included, is not underlined.
        /// </summary>
        private bool GetBlendModeIsUnderlined(BlendModeEnum blendMode)
        {
            switch (blendMode)
            {
                case BlendModeEnum.ColorBurn:
                case BlendModeEnum.LinearBurn:
                case BlendModeEnum.HardLight:
                case BlendModeEnum.PinLight:
                    return true;
                default:
                    return false;
            }
        }
    }
}
