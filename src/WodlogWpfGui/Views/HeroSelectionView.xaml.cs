/*
 * Hosts the hero list box and exposes its selected items as a collection. Also supplies a
 * converter that shows a Source as its short string.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace WodlogWpfGui.Views
{
    public partial class HeroSelectionView : UserControl
    {
        public HeroSelectionView()
        {
            InitializeComponent();

            // The as-cast yields null when SelectedItems is not an ObservableCollection<Object>,
            // and SelectedHeroes is then null.
            SelectedHeroes = HeroListBox.SelectedItems as ObservableCollection<Object>;
        }

        public ObservableCollection<Object> SelectedHeroes { get; private set; }
    }

    internal class SourceToShortStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            WodlogLibrary.Source source = value as WodlogLibrary.Source;
            // Any value that is not a Source, including null, converts to null. ConvertBack
            // throws, so bindings must be one-way.
            if (source == null) return null;
            return source.ToShortString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
