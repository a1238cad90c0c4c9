using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using QUAREFEN.Core;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Repository;
using QUAREFEN.Workspace;

namespace QUAREFEN.Funkspiel.Client.Services
{
    /// <summary>
    /// Ein Dienst für eine Liste von Entitäten am Server. Er hält die eine Liste dieses Clients,
    /// lädt sie im Hintergrund, speichert und löscht ihre Entitäten und gleicht sie mit den
    /// Änderungen ab, die der Server verteilt.
    /// </summary>
    /// <typeparam name="TEntity">Der Typ der Entitäten</typeparam>
    /// <typeparam name="TRepository">Der Typ der Liste</typeparam>
    public abstract class GenericService<TEntity, TRepository> : BaseService
        where TEntity : EntityBase
        where TRepository : EntityRepository<TEntity>, new()
    {
        private readonly GenericServiceType type;
        private readonly ManualResetEvent listLoaded = new ManualResetEvent(false);
        private readonly object sync = new object();
        private TRepository repository;

        protected GenericService(GenericServiceType type)
        {
            this.type = type;
            Server.Connect(type, Server_CollectionChanged);
        }

        /// <summary>
        /// Meldet eine Änderung, die der Server verteilt hat (nachdem sie in die Liste übernommen wurde)
        /// </summary>
        public event EventHandler<EventArgs<CollectionChangedInfo>> CollectionChanged;

        /// <summary>
        /// Wird gesetzt, sobald die Liste geladen ist, und beim Neuladen zurückgesetzt
        /// </summary>
        public WaitHandle WaitForListLoaded
        {
            get { return listLoaded; }
        }

        /// <summary>
        /// Die eine Liste dieses Clients. Sie wird beim ersten Aufruf im Hintergrund geladen
        /// (<see cref="EntityRepository{T}.IsLoading"/>); <paramref name="refresh"/> lädt sie neu.
        /// </summary>
        public TRepository GetList(bool refresh)
        {
            lock (sync)
            {
                if (repository == null)
                {
                    repository = new TRepository();
                    Load();
                }
                else if (refresh)
                {
                    Load();
                }

                return repository;
            }
        }

        /// <summary>
        /// Eine neue Id für eine Entität dieser Liste
        /// </summary>
        public int GetNewId()
        {
            return Server.GetNewId(type);
        }

        /// <summary>
        /// Speichert die Entität am Server
        /// </summary>
        public void Save(TEntity entity)
        {
            Server.Save(type, entity, CredentialsId);
            entity.IsDirty = false;
            entity.ChangeState = ChangeState.Unchanged;
        }

        /// <summary>
        /// Speichert jede neue oder geänderte Entität der Liste und löscht am Server die, die nicht
        /// mehr in ihr sind (das Löschen nur, wenn die Liste fertig geladen ist)
        /// </summary>
        public void Save(TRepository list)
        {
            var ids = new HashSet<int>();
            foreach (TEntity entity in new List<TEntity>(list))
            {
                if (entity.IsDirty || entity.ChangeState != ChangeState.Unchanged)
                {
                    Save(entity);
                }

                ids.Add(entity.Id);
            }

            if (list.IsLoading)
            {
                return;
            }

            foreach (EntityBase stored in Server.GetList(type))
            {
                if (!ids.Contains(stored.Id))
                {
                    Server.Delete(type, stored, CredentialsId);
                }
            }
        }

        /// <summary>
        /// Löscht die Entität am Server
        /// </summary>
        public void Delete(TEntity entity)
        {
            Server.Delete(type, entity, CredentialsId);
        }

        /// <summary>
        /// Gibt eine Änderung an den Server, der sie an die Dienste der Art <paramref name="serviceType"/>
        /// aller Clients verteilt
        /// </summary>
        public void OnCollectionChanged(CollectionChangedInfo info, GenericServiceType serviceType)
        {
            Server.OnCollectionChanged(serviceType, info);
        }

        private Guid CredentialsId
        {
            get
            {
                Credentials credentials = ServiceFactory.Get<AuthenticationService>().Credentials;
                return credentials == null ? Guid.Empty : credentials.Id;
            }
        }

        private void Load()
        {
            TRepository list = repository;
            listLoaded.Reset();
            list.IsLoading = true;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    List<EntityBase> stored = Server.GetList(type);
                    GlobalDispatcher.InvokeIfRequired(() => Fill(list, stored));
                }
                finally
                {
                    list.IsLoading = false;
                    listLoaded.Set();
                }
            });
        }

        /// <summary>
        /// Gleicht die Liste mit dem Stand des Servers ab: fehlende kommen hinzu, entfernte gehen.
        /// </summary>
        private static void Fill(TRepository list, List<EntityBase> stored)
        {
            foreach (TEntity entity in new List<TEntity>(list))
            {
                if (!stored.Contains(entity))
                {
                    list.Remove(entity);
                }
            }

            foreach (TEntity entity in stored)
            {
                if (!list.Contains(entity))
                {
                    list.Add(entity);
                }
            }
        }

        private void Server_CollectionChanged(CollectionChangedInfo info)
        {
            GlobalDispatcher.InvokeIfRequired(() =>
            {
                TRepository list = repository;
                TEntity entity = info.Item as TEntity;
                if (list != null && entity != null)
                {
                    int index = IndexOf(list, entity.Id);
                    switch (info.Action)
                    {
                        case NotifyCollectionChangedAction.Add:
                            if (index < 0)
                            {
                                list.Add(entity);
                            }

                            break;

                        case NotifyCollectionChangedAction.Replace:
                            if (index >= 0 && !ReferenceEquals(list[index], entity))
                            {
                                list[index] = entity;
                            }

                            break;

                        case NotifyCollectionChangedAction.Remove:
                            if (index >= 0)
                            {
                                list.RemoveAt(index);
                            }

                            break;
                    }
                }

                EventHandler<EventArgs<CollectionChangedInfo>> handler = CollectionChanged;
                if (handler != null)
                {
                    handler(this, new EventArgs<CollectionChangedInfo>(info));
                }
            });
        }

        private static int IndexOf(TRepository list, int id)
        {
            for (int index = 0; index < list.Count; index++)
            {
                if (list[index].Id == id)
                {
                    return index;
                }
            }

            return -1;
        }
    }
}
