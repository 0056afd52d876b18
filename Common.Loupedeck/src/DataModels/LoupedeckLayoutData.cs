/*
 * The message that tells the console which control layout to show, sent as {"mode":n} with n a
 * LoupedeckLayouts value.
 */
using Common.Loupedeck.Enums;

namespace Common.Loupedeck.DataModels
{
    public class LoupedeckLayoutData
    {
        public LoupedeckLayouts mode;
    }
}
