using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.DataAccess;

namespace QUAREFEN.Funkspiel.ViewModel
{
    /// <summary>
    /// Contract for the view models behind a ribbon sub-tab. The owner hands in Tab and
    /// LstViewModel, which are write-only.
    /// </summary>
    internal interface IRibbonTabSubViewModel
    {
        /// <summary>
        /// Wird aufgerufen, wenn die Lager-Ribbon-Tab aktiviert wird
        /// </summary>
        void Activate();

        /// <summary>
        /// Wird aufgerufen, wenn die Lager-Ribbon-Tab deaktiviert wird
        /// </summary>
        void Deactivate();



        /// <summary>
        /// Sets the Ribbon Tab object.
        /// </summary>
        RibbonTab Tab { set; }

        /// <summary>
        /// Sets the Left Tab window container.
        /// </summary>
        LstWindowViewModel LstViewModel { set; }

        /// <summary>
        /// Unlike Tab and LstViewModel, the ribbon view can also be read back.
        /// </summary>
        RibbonView RibbonView { get; set; }
    }

}
