/*
 * One JSON message from the console, for example {"Type":"Command","Name":"Undo"} or
 * {"Type":"Adjustments","Name":"Exposure","Value":-2}. Name is the button for a Command and the
 * effect's ParamName for Adjustments; CommandParameters carries a command's argument (a preset or
 * group number) and Value a knob's relative steps. A message without a Name or with an unknown
 * Type is not valid and is dropped.
 */
using Common.Loupedeck.Enums;
using System;

namespace Common.Loupedeck.DataModels
{
    public class LoupedeckRecievedData
    {
        public LoupedeckCommandType Type { get; set; }

        public string Name { get; set; }

        public string CommandParameters { get; set; }

        public double Value { get; set; }

        public bool IsValid
            => !string.IsNullOrEmpty(Name) && Enum.IsDefined(typeof(LoupedeckCommandType), Type);
    }
}
