/*
 * Command that switches to crop and resize mode; besides the base-class check, it is disabled when
 * a command-line argument contains the host marker tested below.
 */
using System;
using System.Linq;
using Common.Core.Models.Navgation.Base;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Navgation
{
    public class CropNavigationModel : NavigateToModeModelBase
    {
        public override void Execute()
        {
            Navigate(NavigationToViewEnum.Crop_Resizte);
        }

        public override bool CanExecute()
        {
            // Arguments are read on every check; the test is a case-sensitive substring match, so
            // the marker anywhere in any argument disables the command.
            var args = Environment.GetCommandLineArgs();
           

            return  CanNavigateToModule(NavigationToViewEnum.Crop_Resizte) && 
                    !args.Any(a => a.Contains("photoshop"));
        }
    }
}
