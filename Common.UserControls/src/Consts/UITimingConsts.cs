/*
 * Holds a shared 100-millisecond TimeSpan for gradient tool preview updates.
 */
using System;

namespace Common.UserControls.Consts
{
    public static class UITimingConsts
    {
        public readonly static TimeSpan GradientToolPreviewUpdate = TimeSpan.FromMilliseconds(100);
    }
}
