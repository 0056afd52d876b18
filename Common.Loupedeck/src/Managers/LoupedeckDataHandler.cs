/*
 * Routes each valid console message by its Type: Command messages go to CommandsHandler,
 * Adjustments messages go to AdjustmentsHandler, and any other type is dropped.
 */
using Common.Loupedeck.DataModels;
using Common.Loupedeck.Enums;

namespace Common.Loupedeck.Managers
{
    internal class LoupedeckDataHandler
    {
        private AdjustmentsHandler _adjustments;
        private CommandsHandler _commands;

        /// <summary>
        /// Taking both singletons here forces them to be created, so CommandsHandler's mediator
        /// lookups run when LoupedeckService.Init builds this handler, before any message arrives.
        /// </summary>
        public LoupedeckDataHandler()
        {
            _adjustments = AdjustmentsHandler.Instance;
            _commands = CommandsHandler.Instance;
        }

        public void ProcessLoupedeckRecievedDate(LoupedeckRecievedData data)
        {
            switch (data.Type)
            {
                case LoupedeckCommandType.Command:
                    ProcessCommand(data);
                    break;
                case LoupedeckCommandType.Adjustments:
                    ProcessAdjustment(data);
                    break;
                default:
                    break;
            }
        }
        private void ProcessCommand(LoupedeckRecievedData data)
        {
            _commands.ExecuteCommand(data);
        }
        private void ProcessAdjustment(LoupedeckRecievedData data)
        {
            _adjustments.ProccessAdjustment(data);
        }
    }
}
