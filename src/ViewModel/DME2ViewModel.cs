/*
 * Declares DME2ViewModel as a DMEViewModel subclass that adds only a parameterless constructor.
 */
using QUAREFEN.Funkspiel.Common;

namespace QUAREFEN.Funkspiel.ViewModel
{
    internal class DME2ViewModel : DMEViewModel
    {
        #region Constructors

        public DME2ViewModel()
        {
        }

        #endregion Constructors
    }
}
