/*
 * Carries the settings for one render request: the render kind, the image processor settings and
 * the result size. It also holds whether the request may be aborted, which is fixed at
 * construction.
 */
using System.Drawing;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.Processing
{
    public class RenderSetting : IRenderSetting
    {
        private bool _isAbortable;

        public ProcessingRenderEnum ProcessingRender { get; set; } 
        public ImageProcessorSettingsWrapper ImageProcessorSettings { get; set; }
        public Size ImageResultSize { get; set; } 

        public RenderSetting(bool isAbortable)
        {
            _isAbortable = isAbortable;
            Init();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as RenderSetting);
        }

        public bool Equals(RenderSetting settings)
        {
            if (settings == null)
            {
                return false;
            }

            // Equality looks only at the crop flag and the render kind, so settings with different
            // ROIs, sizes or abortability compare equal.
            return ImageProcessorSettings.IsApplyCrop == settings.ImageProcessorSettings.IsApplyCrop && ProcessingRender == settings.ProcessingRender;
        }

        public override int GetHashCode()
        {
            // Built from the same two fields as Equals, so equal settings always hash equally.
            return ImageProcessorSettings.IsApplyCrop.GetHashCode() + 3 * ProcessingRender.GetHashCode();
        }

        #region Public Settings

        public bool GetIsRenderAbortable()
        {
            return _isAbortable;
        }
        #endregion

        #region Private Init

        private void Init()
        {
            ImageResultSize = Size.Empty;
        }

        #endregion
    }
}
