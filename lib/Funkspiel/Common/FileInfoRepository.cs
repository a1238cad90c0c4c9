using System.ComponentModel;
using QUAREFEN.Repository;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Die Dateien im Dateispeicher des Servers mit dessen Platzangaben (in Bytes)
    /// </summary>
    public class FileInfoRepository : EntityRepository<FileInfo>
    {
        private double _NOTUSE_UsedSpace;

        private double _NOTUSE_AvailableSpace;

        /// <summary>
        /// Der belegte Platz
        /// </summary>
        public double UsedSpace
        {
            get { return _NOTUSE_UsedSpace; }
            set
            {
                if (_NOTUSE_UsedSpace == value)
                {
                    return;
                }

                _NOTUSE_UsedSpace = value;
                OnSpaceChanged(nameof(UsedSpace));
            }
        }

        /// <summary>
        /// Der verfügbare Platz insgesamt
        /// </summary>
        public double AvailableSpace
        {
            get { return _NOTUSE_AvailableSpace; }
            set
            {
                if (_NOTUSE_AvailableSpace == value)
                {
                    return;
                }

                _NOTUSE_AvailableSpace = value;
                OnSpaceChanged(nameof(AvailableSpace));
            }
        }

        /// <summary>
        /// Der belegte Anteil in Prozent (0 ohne verfügbaren Platz)
        /// </summary>
        public double UsedSpacePercent
        {
            get { return AvailableSpace > 0 ? UsedSpace * 100 / AvailableSpace : 0; }
        }

        /// <summary>
        /// Der freie Platz
        /// </summary>
        public double FreeSpace
        {
            get { return AvailableSpace - UsedSpace; }
        }

        private void OnSpaceChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(UsedSpacePercent)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(FreeSpace)));
        }
    }
}
