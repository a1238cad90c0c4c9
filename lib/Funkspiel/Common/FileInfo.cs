using System;
using System.IO;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Eine Datei im Dateispeicher des Servers. Ihre lokale Kopie wird mit
    /// <see cref="LocalPath"/> ("local:" und der Pfad auf dem Server) benannt und liegt unter
    /// <see cref="ConvertToDisk"/>.
    /// </summary>
    public class FileInfo : EntityBase
    {
        /// <summary>
        /// Der Anfang eines lokalen Pfades
        /// </summary>
        private const string LocalPrefix = "local:";

        private string _NOTUSE_Name;

        private DateTime _NOTUSE_LastWriteTime;

        private double _NOTUSE_Size;

        private string _NOTUSE_Path;

        public FileInfo(string name, DateTime lastWriteTime, double size, string path)
        {
            _NOTUSE_Name = name;
            _NOTUSE_LastWriteTime = lastWriteTime;
            _NOTUSE_Size = size;
            _NOTUSE_Path = path;
        }

        /// <summary>
        /// Der Dateiname
        /// </summary>
        public string Name
        {
            get { return _NOTUSE_Name; }
            set
            {
                if (SetProperty(ref _NOTUSE_Name, value))
                {
                    OnPropertyChanged(nameof(Type));
                }
            }
        }

        /// <summary>
        /// Der Zeitpunkt der letzten Änderung
        /// </summary>
        public DateTime LastWriteTime
        {
            get { return _NOTUSE_LastWriteTime; }
            set { SetProperty(ref _NOTUSE_LastWriteTime, value); }
        }

        /// <summary>
        /// Die Größe in Bytes
        /// </summary>
        public double Size
        {
            get { return _NOTUSE_Size; }
            set { SetProperty(ref _NOTUSE_Size, value); }
        }

        /// <summary>
        /// Der Pfad auf dem Server
        /// </summary>
        public string Path
        {
            get { return _NOTUSE_Path; }
            set
            {
                if (SetProperty(ref _NOTUSE_Path, value))
                {
                    OnPropertyChanged(nameof(LocalPath));
                }
            }
        }

        /// <summary>
        /// Der lokale Pfad, "local:" und der Pfad auf dem Server; leer, wenn die Datei keinen Pfad hat
        /// </summary>
        public string LocalPath
        {
            get { return string.IsNullOrEmpty(Path) ? string.Empty : LocalPrefix + Path; }
        }

        /// <summary>
        /// Die Art der Datei nach der Endung ihres Namens
        /// </summary>
        public FileType Type
        {
            get
            {
                switch (System.IO.Path.GetExtension(Name ?? string.Empty).ToLowerInvariant())
                {
                    case ".wav":
                        return FileType.Wav;
                    case ".png":
                    case ".jpg":
                    case ".jpeg":
                    case ".gif":
                    case ".bmp":
                        return FileType.Image;
                    default:
                        return FileType.Other;
                }
            }
        }

        /// <summary>
        /// Der Pfad auf dem Datenträger zu einem lokalen Pfad ("local:..."): die Datei im Ordner
        /// "Files" von <see cref="ConfigurationBase.ApplicationData"/>.
        /// </summary>
        /// <param name="localPath">Der lokale Pfad</param>
        /// <returns>Der Pfad auf dem Datenträger</returns>
        public static string ConvertToDisk(string localPath)
        {
            var path = localPath.StartsWith(LocalPrefix, StringComparison.OrdinalIgnoreCase) ? localPath.Substring(LocalPrefix.Length) : localPath;
            path = path.TrimStart('/', '\\').Replace('/', System.IO.Path.DirectorySeparatorChar).Replace('\\', System.IO.Path.DirectorySeparatorChar);
            return System.IO.Path.Combine(ConfigurationBase.ApplicationData, "Files", path);
        }

        /// <summary>
        /// Die Datei als Pfad (<see cref="LocalPath"/>), wo eine Liste ihre Dateien über den Pfad sucht
        /// </summary>
        public static implicit operator string(FileInfo file)
        {
            return file == null ? null : file.LocalPath;
        }
    }
}
