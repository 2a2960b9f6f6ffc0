/*
 * Binds the hero selection view to the hero list model and exposes the view's selected items as
 * the active heroes, which SetSelectedHeroes can replace by name and which QueryBaseViewModel
 * watches for changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using WodlogWpfGui.Models;
using WodlogWpfGui.Views;

namespace WodlogWpfGui.ViewModels
{
    public class HeroSelectionViewModel : INotifyPropertyChanged
    {
        private HeroSelectionView _view;

        public HeroSelectionViewModel(HeroSelectionView view, HeroListModel model)
        {
            if (view == null) throw new ArgumentNullException("view");
            if (model == null) throw new ArgumentNullException("model");

            view.DataContext = this;
            this._view = view;
            Heroes = model;
        }

        public ObservableCollection<object> ActiveHeroes
        {
            // Changes made here act on the view's SelectedHeroes collection, so clearing or adding
            // alters the view's selection.
            get { return _view.SelectedHeroes; }
        }

        public HeroListModel Heroes { get; private set; }
        public void SetSelectedHeroes(IEnumerable<string> names)
        {
            // Until the hero list is loaded, Values is null and the call leaves the current
            // selection untouched.
            if (Heroes.Values != null)
            {
                // The group join keeps the order of Values and yields a hero once per matching
                // name, so a repeated name selects it twice; unmatched names are ignored.
                var heroes =
                    from hero in Heroes.Values
                    join name in names on hero.Name equals name into grouped
                    from g in grouped
                    select hero;

                // Clear and each Add raise separate change events, so subscribed view models
                // refresh once per step.
                ActiveHeroes.Clear();
                foreach (var item in heroes)
                {
                    ActiveHeroes.Add(item);
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
