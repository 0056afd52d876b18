/*
 * Base for rotate commands: subclasses supply the current document, and the command is disabled
 * whenever the current plugin is PluginPs.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Mediators.Base;
using Common.Plugin;
using Common.Plugin.Enums;

namespace Common.Core.Models.Mediators.Image
{
    public abstract class BaseRotateModel : CommandMediator
    {
        protected abstract IImageDocument GetCurrentDocument();

        public override bool CanExecute()
        {
            return PluginHelper.Instance.CurrentPlugin != PluginEnum.PluginPs;
        }
    }
}
