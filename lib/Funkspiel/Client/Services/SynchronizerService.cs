/*
 * Keeps a local folder in step with the files on the game server and uploads new files.
 * Synchronize copies missing or outdated server files to disk on a background task and reports its
 * State, FilesLoaded, FilesToLoad and Progress through PropertyChanged. GetFiles fills one shared
 * FileInfoRepository from the server on the dispatcher. Upload adds a chosen file to the server,
 * to disk and to that list once the list exists. IsOnDisk and WriteToDisk use the same path
 * mapping from FileInfo.ConvertToDisk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using QUAREFEN.Workspace;
using FileInfo = QUAREFEN.Funkspiel.Common.FileInfo;
using FileInfoRepository = QUAREFEN.Funkspiel.Common.FileInfoRepository;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Gleicht die Dateien des Servers mit dem lokalen Ordner ab (<see cref="FileInfo.ConvertToDisk"/>),
    /// liefert die Dateiliste und lädt Dateien hoch.
    /// </summary>
    public class SynchronizerService : BaseService
    {
        /// <summary>
        /// Die größte Datei, die hochgeladen werden darf (1024 KB)
        /// </summary>
        private const long MaxFileSize = 1024 * 1024;

        /// <summary>
        /// Guards the check-and-set of State in Synchronize and the lazy creation of files in
        /// GetFiles.
        /// </summary>
        private readonly object sync = new object();
        /// <summary>
        /// Stays null until the first GetFiles call, and Upload updates the list only after that.
        /// </summary>
        private FileInfoRepository files;
        private SynchronizerState _NOTUSE_State;
        private int _NOTUSE_FilesLoaded;
        private int _NOTUSE_FilesToLoad;
        private double _NOTUSE_Progress;

        /// <summary>
        /// Der Zustand des Abgleichs
        /// </summary>
        public SynchronizerState State
        {
            get { return _NOTUSE_State; }
            private set
            {
                // An equal value returns early so PropertyChanged fires only on a real change. The
                // three counters below use the same pattern.
                if (_NOTUSE_State == value)
                {
                    return;
                }

                _NOTUSE_State = value;
                OnPropertyChanged("State");
            }
        }

        /// <summary>
        /// Die Anzahl der schon geladenen Dateien
        /// </summary>
        public int FilesLoaded
        {
            get { return _NOTUSE_FilesLoaded; }
            private set
            {
                if (_NOTUSE_FilesLoaded == value)
                {
                    return;
                }

                _NOTUSE_FilesLoaded = value;
                OnPropertyChanged("FilesLoaded");
            }
        }

        /// <summary>
        /// Die Anzahl der zu ladenden Dateien
        /// </summary>
        public int FilesToLoad
        {
            get { return _NOTUSE_FilesToLoad; }
            private set
            {
                if (_NOTUSE_FilesToLoad == value)
                {
                    return;
                }

                _NOTUSE_FilesToLoad = value;
                OnPropertyChanged("FilesToLoad");
            }
        }

        /// <summary>
        /// Der Fortschritt in Prozent
        /// </summary>
        public double Progress
        {
            get { return _NOTUSE_Progress; }
            private set
            {
                if (_NOTUSE_Progress == value)
                {
                    return;
                }

                _NOTUSE_Progress = value;
                OnPropertyChanged("Progress");
            }
        }

        /// <summary>
        /// Kopiert im Hintergrund jede Datei des Servers, die lokal fehlt oder älter ist, in den
        /// lokalen Ordner. Läuft schon ein Abgleich, geschieht nichts.
        /// </summary>
        public void Synchronize()
        {
            lock (sync)
            {
                // A second call during a run returns here, so at most one background copy runs at
                // a time. Finished or Failed let a new run start.
                if (State == SynchronizerState.Synchronizing)
                {
                    return;
                }

                FilesLoaded = 0;
                FilesToLoad = 0;
                Progress = 0;
                State = SynchronizerState.Synchronizing;
            }

            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Throwing here sends an unreachable server down the same catch path as any
                    // other error, which ends in Failed.
                    if (!Server.IsRunning)
                    {
                        throw new IOException("Der Server ist nicht erreichbar.");
                    }

                    // Only files whose local copy is missing, has a different length or is older
                    // are counted. For example, 4 lacking out of 10 gives FilesToLoad 4.
                    List<FileInfo> toLoad = Server.GetFiles().Where(f => !IsOnDisk(f)).ToList();
                    FilesToLoad = toLoad.Count;
                    foreach (FileInfo file in toLoad)
                    {
                        WriteToDisk(file, Server.ReadFile(file.Path));
                        FilesLoaded++;
                        // With FilesToLoad 4, Progress after the second file is 2 * 100.0 / 4 =
                        // 50. When the list is empty the loop body never runs, so no division
                        // happens.
                        Progress = FilesLoaded * 100.0 / FilesToLoad;
                    }

                    // Progress is set to 100 explicitly so that a run with nothing to copy also
                    // ends at full progress.
                    Progress = 100;
                    State = SynchronizerState.Finished;
                }
                catch (Exception)
                {
                    // On any failure, files copied so far stay on disk and the counters keep the
                    // values they had reached.
                    State = SynchronizerState.Failed;
                }
            });
        }

        /// <summary>
        /// Die eine Dateiliste dieses Clients mit dem Stand des Servers und seinen Platzangaben
        /// </summary>
        public FileInfoRepository GetFiles()
        {
            FileInfoRepository list;
            // Only finding or creating the shared list is locked. The server call and the
            // reconciliation run outside the lock.
            lock (sync)
            {
                if (files == null)
                {
                    files = new FileInfoRepository();
                }

                list = files;
            }

            List<FileInfo> stored = Server.GetFiles();
            GlobalDispatcher.InvokeIfRequired(() =>
            {
                // The loop runs over a copy so entries can be removed during it. Entries match by
                // server Path.
                foreach (FileInfo file in list.ToList())
                {
                    if (!stored.Any(f => f.Path == file.Path))
                    {
                        list.Remove(file);
                    }
                }

                foreach (FileInfo file in stored)
                {
                    Put(list, file);
                }

                list.AvailableSpace = Server.AvailableSpace;
                list.UsedSpace = Server.UsedSpace;
            });

            return list;
        }

        /// <summary>
        /// Lässt eine Datei auswählen und lädt sie hoch. Abgelehnt wird eine über 1024 KB oder über
        /// dem freien Speicher; liegt dieselbe Datei schon auf dem Server, wird diese gemeldet.
        /// </summary>
        /// <param name="title">Der Titel des Dialogs</param>
        /// <param name="filter">Der Dateifilter des Dialogs</param>
        public FileUploadResult Upload(string title, string filter)
        {
            // A null path means no file was chosen. Nothing is read and the result is None.
            string path = UploadFileDialog.Show(title, filter);
            if (path == null)
            {
                return new FileUploadResult(FileUploadState.None, null);
            }

            try
            {
                byte[] content = File.ReadAllBytes(path);
                string name = Path.GetFileName(path);
                // A possible duplicate is found by file name alone. It counts as the same file
                // only if its bytes also match.
                FileInfo existing = Server.GetFiles().FirstOrDefault(f => f.Name == name);
                if (existing != null && content.SequenceEqual(Server.ReadFile(existing.Path)))
                {
                    // A duplicate is still written locally if the local copy is missing or stale.
                    // It returns as Similar before any size or space check.
                    if (!IsOnDisk(existing))
                    {
                        WriteToDisk(existing, content);
                    }

                    return new FileUploadResult(FileUploadState.Similar, existing);
                }

                // MaxFileSize is 1048576 bytes, so a file of 1048577 bytes returns InvalidSize.
                if (content.Length > MaxFileSize)
                {
                    return new FileUploadResult(FileUploadState.InvalidSize, null);
                }

                // The size of an existing file with the same name but different content counts as
                // free. For example, available 2048, used 1500 and an existing 200 allow up to 748
                // bytes.
                if (content.Length > Server.AvailableSpace - Server.UsedSpace + (existing == null ? 0 : existing.Size))
                {
                    return new FileUploadResult(FileUploadState.InvalidSpace, null);
                }

                FileInfo file = Server.AddFile(name, content);
                WriteToDisk(file, content);
                FileInfoRepository list = files;
                if (list != null)
                {
                    GlobalDispatcher.InvokeIfRequired(() =>
                    {
                        Put(list, file);
                        list.UsedSpace = Server.UsedSpace;
                    });
                }

                return new FileUploadResult(FileUploadState.Succeeded, file);
            }
            catch (Exception)
            {
                return new FileUploadResult(FileUploadState.Warning, null);
            }
        }

        /// <summary>
        /// Fügt die Datei der Liste hinzu oder ersetzt die mit demselben Serverpfad
        /// </summary>
        private static void Put(FileInfoRepository list, FileInfo file)
        {
            for (int index = 0; index < list.Count; index++)
            {
                if (list[index].Path == file.Path)
                {
                    // The assignment is skipped when the entry is already this instance, so no
                    // replace change is raised for it.
                    if (!ReferenceEquals(list[index], file))
                    {
                        list[index] = file;
                    }

                    return;
                }
            }

            list.Add(file);
        }

        private static bool IsOnDisk(FileInfo file)
        {
            var local = new System.IO.FileInfo(FileInfo.ConvertToDisk(file.LocalPath));
            // A local copy counts as current only if it exists, has the server's size and is not
            // older than the server's write time.
            return local.Exists && local.Length == (long)file.Size && local.LastWriteTime >= file.LastWriteTime;
        }

        private static void WriteToDisk(FileInfo file, byte[] content)
        {
            string path = FileInfo.ConvertToDisk(file.LocalPath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, content);
            // Stamping the server's write time lets IsOnDisk accept this copy in the next
            // synchronization.
            File.SetLastWriteTime(path, file.LastWriteTime);
        }
    }
}
