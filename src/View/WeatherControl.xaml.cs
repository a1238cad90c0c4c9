/*
 * Hosts a weather view whose view model is created in the constructor and kept in step with the
 * Day dependency property. A value-changed handler copies each new Day into the view model.
 * Hyperlinks are opened through Process.Start, and a warning box appears if starting fails.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using QUAREFEN.Funkspiel.Properties;
using QUAREFEN.Funkspiel.ViewModel;

namespace QUAREFEN.Funkspiel.View
{
    public partial class WeatherControl : UserControl
    {

        #region Konstruktoren

        public WeatherControl()
        {
            var descriptor = DependencyPropertyDescriptor.FromProperty(DayProperty, GetType());
            descriptor.AddValueChanged(this, new EventHandler(DayChanged));

            // DataContext is assigned before InitializeComponent, so a Day value set while the
            // XAML loads already finds the view model.
            this.DataContext = new WeatherControlViewModel();
            this.InitializeComponent();
        }

        #endregion

        #region Eigenschaften

        public int Day
        { get { return (int)GetValue(DayProperty); } set { SetValue(DayProperty, value); } }

        #endregion

        #region Methoden

        private void DayChanged(object sender, EventArgs e)
        {
            var ctx = this.DataContext as WeatherControlViewModel;
            // Reads the current Day from the property, because the plain EventArgs carry no value.
            ctx.Day = (int)this.GetValue(DayProperty);
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e) {
            try {
                Process.Start(e.Uri.AbsoluteUri);
            } catch (System.ComponentModel.Win32Exception ex) {
                QUAREFEN.Funkspiel.ViewModel.MessageBox.Show(string.Format(QUAREFEN.Funkspiel.Properties.Resources.ShowWebsiteFailed, e.Uri.AbsoluteUri), QUAREFEN.Funkspiel.Properties.Resources.ShowWebsiteFailedCaption, MessageBoxIcon.Warning);
            }

            // Marking the event handled stops further navigation handling, both after the process
            // starts and after the warning is shown.
            e.Handled = true;
        }

        #endregion

        #region Felder
        /// <summary>
        /// Registered without metadata, so Day defaults to 0, and changes reach the view model only
        /// through the descriptor hook.
        /// </summary>
        public static readonly DependencyProperty DayProperty = DependencyProperty.Register("Day", typeof(int), typeof(WeatherControl));

        #endregion

    }

}
