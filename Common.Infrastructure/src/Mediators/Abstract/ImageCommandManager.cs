/*
 * Declares the geometry and lens-correction relays a derived manager supplies. Rotations and flips
 * take no argument. The three correction relays pass a double to their action, though their
 * can-execute check cannot see that value.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class ImageCommandManager
    {
        public abstract CommandMediator RotateRight { get; protected set; }
        public abstract CommandMediator RotateLeft { get; protected set; }
        public abstract CommandMediator FlipVertical { get; protected set; }
        public abstract CommandMediator FlipHorizontal { get; protected set; }
        public abstract ParametricCommandMediator<double> FixLensDistortion { get; protected set; }
        public abstract ParametricCommandMediator<double> RemoveChromaticAberration { get; protected set; }
        public abstract ParametricCommandMediator<double> Defringe { get; protected set; }
    }
}
