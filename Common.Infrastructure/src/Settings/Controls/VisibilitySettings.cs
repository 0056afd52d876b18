/*
 * Which side panels were left open. A change is reported through Changed so that the owning
 * settings file is written again.
 */
using System;
using System.Xml.Serialization;

namespace Common.Infrastructure.Settings.Controls
{
    public class VisibilitySettings
    {
        private bool _rightPanelVisibility = true;
        private bool _presetsPanelVisibility = true;

        [XmlIgnore]
        public Action Changed { get; set; }

        public bool RightPanelVisibility
        {
            get { return _rightPanelVisibility; }
            set
            {
                _rightPanelVisibility = value;
                Changed?.Invoke();
            }
        }

        public bool PresetsPanelVisibility
        {
            get { return _presetsPanelVisibility; }
            set
            {
                _presetsPanelVisibility = value;
                Changed?.Invoke();
            }
        }
    }
}
