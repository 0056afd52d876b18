/*
 * Tells WPF that the default styles of this assembly's controls are in its Themes/Generic.xaml.
 */
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
