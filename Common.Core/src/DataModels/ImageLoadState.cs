/*
 * Represents the progress of the first image load as an integer level. The levels are Error 0,
 * Thumbnail 1, Quarter 2 and Full 3. An instance can be compared with another instance or with a
 * plain int. Values are built from an int cast or converted implicitly from
 * MiplImageLoadStateEnum. Only Quarter and Full count as a usable starting state.
 */
using System;

namespace Common.Core.DataModels
{
    using MiplWrapper;
    /// <summary>
    /// Represents state initial image load thread.
    /// </summary>
    public class ImageLoadState
    {
        /// <summary>
        /// These are static readonly fields rather than constants, so they cannot be used as case
        /// labels.
        /// </summary>
        public static readonly int Error = 0;
        public static readonly int Thumbnail = 1;
        public static readonly int Quarter = 2;
        public static readonly int Full = 3;

        public int Value { get; private set; }
        public ImageInfo ImageInfo { get; set; }

        public bool IsValidInitialState
        {
            get
            {
                // Both Quarter (2) and Full (3) pass. Thumbnail (1) and Error (0) fail.
                return (Value == ImageLoadState.Quarter
                    | Value == ImageLoadState.Full);
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ImageLoadState()
        {
            // A new instance starts at Error until a conversion sets Value.
            Value = ImageLoadState.Error;
        }
        
        /// <summary>
        ///  Equality to <paramref name="other"/> predicate.
        /// </summary>
        /// <param name="other">State to compare with.</param>
        /// <returns>Returns true if equals</returns>
        public bool Equals(ImageLoadState other)
        {
            // Only Value is compared, so two states that carry different ImageInfo objects still
            // count as equal.
            return (Value.Equals(other.Value));
        }

        public bool Equals(int other)
        {
            return (Value.Equals(other));
        }

        public static bool operator ==(ImageLoadState a, ImageLoadState b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            { return ReferenceEquals(a, b); }
            return (a.Equals(b));
        }

        public static bool operator !=(ImageLoadState a, ImageLoadState b)
        {
            return (!(a == b));
        }

        /// <summary>
        /// This allows direct checks such as state == ImageLoadState.Full, which compares Value
        /// with 3.
        /// </summary>
        public static bool operator ==(ImageLoadState a, int b)
        {
            return (a.Equals(b));
        }

        public static bool operator !=(ImageLoadState a, int b)
        {
            return (!a.Equals(b));
        }

        public static bool operator ==(int a, ImageLoadState b)
        {
            return (b.Equals(a));
        }

        public static bool operator !=(int a, ImageLoadState b)
        {
            return (!b.Equals(a));
        }

        /// <exception cref="ArgumentOutOfRangeException">If <paramref name="other"/> not in range <see cref="ImageLoadState.Error"/>..<see cref="ImageLoadState.Full"/>.</exception>
        public static explicit operator ImageLoadState(int other)
        {
            if (other < ImageLoadState.Error | other > ImageLoadState.Full)
            { throw new ArgumentOutOfRangeException(); }

            // The new instance carries only the number, and its ImageInfo stays null.
            ImageLoadState result = new ImageLoadState { Value = other };
            return result;
        }

        public static implicit operator ImageLoadState(MiplImageLoadStateEnum state)
        {
            // Each known library state maps to the level of the same name. For example, Quarter
            // gives Value 2, and IsValidInitialState is then true.
            switch (state)
            {
                case MiplImageLoadStateEnum.Error:
                    {
                        return new ImageLoadState { Value = Error };
                    }
                case MiplImageLoadStateEnum.Thumbnail:
                    {
                        return new ImageLoadState { Value = Thumbnail };
                    }
                case MiplImageLoadStateEnum.Quarter:
                    {
                        return new ImageLoadState { Value = Quarter };
                    }
                case MiplImageLoadStateEnum.Full:
                // Any unlisted library value falls through to Full.
                default:
                    {
                        return new ImageLoadState { Value = Full };
                    }
            }
        }
    }

    /// <summary>
    /// Groups a foreground layer with its foreground and background bitmaps so they can be passed
    /// on together.
    /// </summary>
    public class TransformPreparedImages
    {
        public Interfaces.ILayer ForegroundImageLayer { get; set; }
        public System.Windows.Media.Imaging.BitmapSource ForegroundImage { get; set; }
        public System.Windows.Media.Imaging.BitmapSource BackgroundImage { get; set; }
    }
}
