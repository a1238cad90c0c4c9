/*
 * Picks the template for an item: a MissionViewModel gets SimpleTemplate when its IsSimpleMode is
 * true and ComplexTemplate otherwise, and any other item goes to the base selector.
 */
using QUAREFEN.Funkspiel.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace QUAREFEN.Funkspiel.View
{
    class MissionTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SimpleTemplate { get; set; }
        public DataTemplate ComplexTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is MissionViewModel)
            {
                // If the chosen property was never assigned, null is returned.
                if ((item as MissionViewModel).IsSimpleMode)
                    return SimpleTemplate;
                else
                    return ComplexTemplate;
            }

            return base.SelectTemplate(item, container);
        }
    }
}
