/*
 * A plain settable bag holding a popup's size, its offsets, its corner offset and side, a starting
 * blur point and an element name; it holds no logic and checks no values.
 */
using System.Windows;

namespace Common.Infrastructure.DataModels
{
    public class PopupInfo
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }
        public double CornerHorizontalOffset { get; set; }
        public Point StartBlurPoint { get; set; }
        public bool IsCornerAtTop { get; set; }
        public string UIElementName { get; set; }            
    }
}
