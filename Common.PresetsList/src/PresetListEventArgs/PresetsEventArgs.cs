/*
 * Reports a batch of presets for one group: New makes the list rebuild itself for that group,
 * while Update only refreshes previews of the presets already shown.
 */
using System;
using System.Collections.Generic;
using Common.PresetsList.Models;

namespace Common.PresetsList.PresetListEventArgs
{
    public class PresetsEventArgs : EventArgs
    {
        public enum TypeUpdate { Update, New}

        public TypeUpdate Type { get; private set; }


        public IEnumerable<PresetItemModel> Presets { get; private set; }

        public int IdGroup { get; private set; }

        public PresetsEventArgs(IEnumerable<PresetItemModel> presets, int idGroup, TypeUpdate type)
        {
            Presets = presets;
            IdGroup = idGroup;
            Type = type;
        }
    }
}
