/*
 * Kind of a console message: a Command is a button press named by a LoupedeckCommands member, and
 * Adjustments is a knob turn that names an effect and carries its relative steps.
 */
namespace Common.Loupedeck.Enums
{
    public enum LoupedeckCommandType
    {
        Command = 0,
        Adjustments = 1
    }
}
