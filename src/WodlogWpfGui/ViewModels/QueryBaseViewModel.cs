/*
 * Connects one view to a set of query models: each model gets the active hero selection, all
 * models refresh whenever that selection changes, and their priority drops while the view is
 * hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WodlogLibrary;
using WodlogWpfGui.Models;

namespace WodlogWpfGui.ViewModels
{
    public class QueryBaseViewModel
    {
        public QueryBaseViewModel(FrameworkElement view, HeroSelectionViewModel heroSelection, params IQueryBaseModel[] models)
        {
            if (view == null) throw new ArgumentNullException("view");
            if (models == null) throw new ArgumentNullException("models");

            View = view;
            Models = models;
            View.DataContext = this;
            View.IsVisibleChanged += new DependencyPropertyChangedEventHandler(View_IsVisibleChanged);

             HeroSelection = heroSelection;
            // Any add, remove or clear in the selection triggers a full refresh of every model.
            HeroSelection.ActiveHeroes.CollectionChanged += (e, h) => Refresh();
            foreach (var item in models)
            {
                // Cast is deferred, so each model reads the live selection when it queries rather
                // than a snapshot taken here.
                item.SelectedHeroes = HeroSelection.ActiveHeroes.Cast<Hero>();
            }
        }

        public IEnumerable<IQueryBaseModel> Models { get; set; }
        public FrameworkElement View { get; set; }

        public HeroSelectionViewModel HeroSelection { get; set; }

        void View_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var isVisible= (bool)e.NewValue;
            // Visible views run their models at Normal priority and hidden ones at Background; a
            // model already set to After keeps that priority whatever the visibility.
            var priority = isVisible ? BaseModel.ModelPriority.Normal : BaseModel.ModelPriority.Background;
            foreach (var item in Models)
            {
                if (item.Priority != BaseModel.ModelPriority.After)
                {
                    item.Priority = priority;
                }
            }
        }

        public void Refresh()
        {
            foreach (var item in Models)
            {
                item.Refresh();
            }
        }
    }
}
