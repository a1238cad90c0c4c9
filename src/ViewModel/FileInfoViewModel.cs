/*
 * Exposes a Common.FileInfo to the view, passing name, time, size and path through to the model
 * and showing the file type as localized text. A placeholder whose name is the NoFile resource
 * text stands for "no file", and IsEmpty recognizes it by that name.
 */
using QUAREFEN.Repository;
using QUAREFEN.Workspace.ViewModel;

using Resx = QUAREFEN.Funkspiel.Properties.Resources;

namespace QUAREFEN.Funkspiel.ViewModel
{
    internal class FileInfoViewModel : RepositoryItemViewModel<Common.FileInfo>
    {
        #region Members

        private readonly LocalizedEnum<Common.FileType> localizedEnum = null;

        #endregion Members

        #region Properties

        public string Name
        {
            get { return Model.Name; }
            set { Model.Name = value; }
        }

        public System.DateTime LastWriteTime
        {
            get { return Model.LastWriteTime; }
            set { Model.LastWriteTime = value; }
        }

        /// <summary>
        /// Converted by the LocalizedEnum that the constructor builds on the resource manager.
        /// </summary>
        public string Type => localizedEnum.Convert(Model.Type);

        public double Size
        {
            get { return Model.Size; }
            set { Model.Size = value; }
        }

        public string Path
        {
            get { return Model.Path; }
            set { Model.Path = value; }
        }

        public string LocalPath => Model.LocalPath;

        public static FileInfoViewModel Empty
        {
            get { return new FileInfoViewModel(); }
        }

        /// <summary>
        /// A real file whose name equals the NoFile text also counts as empty.
        /// </summary>
        public bool IsEmpty => Model.Name.Equals(Resx.NoFile);

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Builds the placeholder from the NoFile text, DateTime.MinValue, 0 and an empty string.
        /// </summary>
        public FileInfoViewModel()
            : this(new Common.FileInfo(Resx.NoFile, System.DateTime.MinValue, 0, string.Empty))
        {
        }

        public FileInfoViewModel(Common.FileInfo model)
            : base(model)
        {
            localizedEnum = new LocalizedEnum<Common.FileType>(Resx.ResourceManager);
        }

        #endregion Constructors
    }
}
