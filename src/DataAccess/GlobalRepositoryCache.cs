/*
 * Lazily builds the client's shared repository view models and keeps them in one cache, one entry
 * per key. Each static getter first checks whether its key is present. On a miss, it gets a
 * service from ServiceFactory, loads the data, wraps it where needed and stores it, and later
 * reads return the stored entry. Some getters read others first: vehicles load users, and missions
 * load users, keywords and groups. The audio list is built from the file list and then kept in
 * step with it by a collection-change handler.
 */
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.ViewModel;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace QUAREFEN.Funkspiel.DataAccess
{
    class GlobalRepositoryCache : BaseCache
    {
        /// <summary>
        /// Each key is checked and filled by exactly one getter below, so each cache entry always
        /// holds a single type.
        /// </summary>
        private const string VEHICLE = "Vehicle";
        private const string USER = "User";
        private const string KEYWORD = "Keyword";
        private const string GROUP = "Group";
        private const string MISSION = "Mission";
        private const string STATE = "State";
        private const string LSTSTATE = "LstState";
        private const string FILES = "files";
        private const string AUDIO = "Audio";
        private const string WARNING = "Warning";
        private const string WARNINGSTATES = "WarningStates";
        private const string WEATHER = "Weather";

        /// <summary>
        /// Hides the base property. The first read stores a new GlobalRepositoryCache in
        /// BaseCache.Instance, and every later read returns whatever object that slot holds.
        /// </summary>
        protected static new BaseCache Instance
        {
            get
            {
                if (BaseCache.Instance == null)
                {
                    BaseCache.Instance = new GlobalRepositoryCache();
                }

                return BaseCache.Instance;
            }
        }

        public static VehicleRepositoryViewModel VehicleViewModel
        {
            get
            {
                if (!Instance.Items.ContainsKey(VEHICLE))
                {
                    //create a new model and assign it to the cache.
                    var service = ServiceFactory.Get<VehicleService>();
                    // UserViewModel is evaluated as a constructor argument, so the first read of
                    // vehicles also loads and caches the user list if it is missing.
                    Instance.Set(VEHICLE, new VehicleRepositoryViewModel(service.GetList(false), UserViewModel));
                }

                return Instance.Get<VehicleRepositoryViewModel>(VEHICLE);
            }
        }

        public static UserRepositoryViewModel UserViewModel
        {
            get
            {
                if (!Instance.Items.ContainsKey(USER))
                {
                    //create a new model and assign it to the cache.
                    var service = ServiceFactory.Get<UserService>();
                    Instance.Set(USER, new UserRepositoryViewModel(service.GetList(false)));
                }

                return Instance.Get<UserRepositoryViewModel>(USER);
            }
        }

        public static KeywordRepositoryViewModel KeywordViewModel
        {
            get
            {
                if (!Instance.Items.ContainsKey(KEYWORD))
                {
                    var service = ServiceFactory.Get<KeywordService>();
                    Instance.Set(KEYWORD, new KeywordRepositoryViewModel(service.GetList(false)));
                }

                return Instance.Get<KeywordRepositoryViewModel>(KEYWORD);
            }
        }

        public static GroupRepositoryViewModel GroupViewModel
        {
            get
            {
                if (!Instance.Items.ContainsKey(GROUP))
                {
                    var service = ServiceFactory.Get<GroupService>();
                    Instance.Set(GROUP, new GroupRepositoryViewModel(service.GetList(false)));
                }

                return Instance.Get<GroupRepositoryViewModel>(GROUP);
            }
        }

        public static MissionRepositoryViewModel MissionViewModel
        {
            get
            {
                if (!Instance.Items.ContainsKey(MISSION))
                {
                    //create a new model and assign it to the cache.
                    var service = ServiceFactory.Get<MissionService>();
                    // Resolving these three arguments fills any missing user, keyword and group
                    // entries first, so one cold read of missions can start up to four service
                    // loads.
                    Instance.Set(MISSION, new MissionRepositoryViewModel(service.GetList(false), UserViewModel, KeywordViewModel, GroupViewModel));
                }

                return Instance.Get<MissionRepositoryViewModel>(MISSION);
            }
        }

        public static StateRepositoryViewModel StateViewModel
        {
            get
            {
                if (!Instance.Items.ContainsKey(STATE))
                {
                    //create a new model and assign it to the cache.
                    var service = ServiceFactory.Get<StateService>();
                    Instance.Set(STATE, new StateRepositoryViewModel(service.GetList(false)));
                }

                return Instance.Get<StateRepositoryViewModel>(STATE);
            }
        }

        public static LstStateRepositoryViewModel LstStateViewModel
        {
            get
            {
                if (!Instance.Items.ContainsKey(LSTSTATE))
                {
                    //create a new model and assign it to the cache.
                    var service = ServiceFactory.Get<LstStateService>();
                    Instance.Set(LSTSTATE, new LstStateRepositoryViewModel(service.GetList(false)));
                }

                return Instance.Get<LstStateRepositoryViewModel>(LSTSTATE);
            }
        }

        public static WarningRepositoryViewModel WarningViewModel
        {
            get
            {
                if (!Instance.Items.ContainsKey(WARNING))
                {
                    //create a new model and assign it to the cache.
                    var service = ServiceFactory.Get<WarningService>();
                    Instance.Set(WARNING, new WarningRepositoryViewModel(service.GetList(false)));
                }

                return Instance.Get<WarningRepositoryViewModel>(WARNING);
            }
        }

        public static FileInfoReposiotryViewModel FileInfoViewModel
        {
            get
            {
                if (!Instance.Items.ContainsKey(FILES))
                {
                    //create a new model and assign it to the cache.
                    var service = ServiceFactory.Get<SynchronizerService>();
                    // The file entry comes from SynchronizerService.GetFiles rather than a GetList
                    // call, and the audio list below is derived from it.
                    Instance.Set(FILES, new FileInfoReposiotryViewModel(service.GetFiles()));
                }

                return Instance.Get<FileInfoReposiotryViewModel>(FILES);
            }
        }

        public static AudioFileRepositoryViewModel AudioFilesViewModel
        {
            get
            {
                AudioFileRepositoryViewModel vModel;

                if (!Instance.Items.ContainsKey(AUDIO))
                {
                    // Reading FileInfoViewModel here loads the file entry first if it is missing.
                    var files = FileInfoViewModel;

                    files.CollectionChanged += Files_CollectionChanged; // hier, damit evtl. FileInfoViewModel neu geladen wird

                    vModel = new AudioFileRepositoryViewModel(new FileInfoRepository());
                    // Empty is added before any file, so it is always the first item. Example: a
                    // file list holding two Wav files and one file of another type yields three
                    // items: Empty, then the two Wav files in their file-list order.
                    vModel.Add(AudioFileViewModel.Empty);

                    foreach (FileInfoViewModel file in files)
                    {
                        if (file.Model.Type == FileType.Wav)
                        {
                            vModel.Add(file);
                        }
                    }
                    // The list is stored only after it is fully filled, so a missing audio entry
                    // means no build has finished yet.
                    Instance.Set(AUDIO, vModel);
                }

                return Instance.Get<AudioFileRepositoryViewModel>(AUDIO);
            }
        }

        public static List<WarningState> WarningStates
        {
            get
            {
                if (!Instance.Items.ContainsKey(WARNINGSTATES))
                {
                    List<WarningState> WSlist = new List<WarningState>();
                    // Builds five WarningState objects numbered 0 through 4 in order, so each
                    // state's list index equals its number.
                    for (int state = 0; state < 5; state++)
                    {
                        WSlist.Add(new WarningState(state));
                    }


                    Instance.Set(WARNINGSTATES, WSlist);
                }

                return Instance.Get<List<WarningState>>(WARNINGSTATES);
            }
        }

        public static WeatherInfoRepository WeatherInfoViewModel
        {
            get
            {
                if (!Instance.Items.ContainsKey(WEATHER))
                {
                    var service = ServiceFactory.Get<WeatherService>();
                    // Unlike the other entries, the service result is stored as returned with no
                    // view-model wrapper, and the return line reads it back as a
                    // WeatherInfoRepository.
                    Instance.Set(WEATHER, service.GetList(false));
                }

                return Instance.Get<WeatherInfoRepository>(WEATHER);
            }
        }

        /// <summary>
        /// Keeps the cached audio list in step with the file list. Only Add and Remove are handled,
        /// and only Wav files are added. Replace, Move and Reset change nothing here.
        /// </summary>
        private static void Files_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A null event argument is ignored.
            if (e == null)
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // The foreach casts each new item to FileInfoViewModel, so an item of another
                    // type in the file list throws InvalidCastException here.
                    foreach (FileInfoViewModel item in e.NewItems)
                    {
                        if (item.Model.Type == FileType.Wav)
                        {
                            // The item is added through the AudioFilesViewModel getter, so it
                            // lands in whichever audio list is cached under the audio key.
                            AudioFilesViewModel.Add(item);
                        }
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        // Remove is called for every removed file, Wav or not. Any item that is
                        // not a FileInfoViewModel becomes null through the `as` cast and is passed
                        // on as null.
                        AudioFilesViewModel.Remove(item as FileInfoViewModel);
                    }

                    break;
            }
        }
    }
}
