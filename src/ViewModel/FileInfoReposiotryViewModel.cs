/*
 * Presents a FileInfoRepository as a list of file view models and exposes its space figures, each
 * divided by 1024 except the percentage.
 */
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Repository;

namespace QUAREFEN.Funkspiel.ViewModel
{
    internal class FileInfoReposiotryViewModel : EntityRepositoryViewModel<FileInfo, FileInfoViewModel>
    {
        /// <summary>
        /// Retypes the base Model as FileInfoRepository; a model of any other type reads back as
        /// null.
        /// </summary>
        public new FileInfoRepository Model
        {
            get { return base.Model as FileInfoRepository; }
            set { base.Model = value; }
        }

        /// <summary>
        /// Model values are divided by 1024 to move up one unit, e.g. 2048 gives 2.
        /// </summary>
        public double UsedSpace => (Model.UsedSpace / 1024);

        public double AvailableSpace => (Model.AvailableSpace / 1024);

        /// <summary>
        /// Passed through unscaled, since a percentage has no unit to shift.
        /// </summary>
        public double UsedSpacePercent => Model.UsedSpacePercent;

        public double FreeSpace => (Model.FreeSpace / 1024);

        public FileInfoReposiotryViewModel(FileInfoRepository model)
            : base(model)
        {
        }
    }
}
