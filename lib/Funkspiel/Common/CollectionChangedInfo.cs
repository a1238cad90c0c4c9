using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace QUAREFEN.Funkspiel.Common
{
    /// <summary>
    /// Die Meldung einer Änderung einer Liste des Servers an die verbundenen Dienste
    /// </summary>
    public class CollectionChangedInfo
    {
        /// <param name="credentialId">Die Anmeldung, von der die Änderung kommt (Guid.Empty für eine örtliche)</param>
        /// <param name="action">Die Art der Änderung</param>
        /// <param name="item">Die geänderte Entität (null bei Reset)</param>
        /// <param name="changedProperties">Die Namen der geänderten Eigenschaften</param>
        public CollectionChangedInfo(Guid credentialId, NotifyCollectionChangedAction action, EntityBase item, List<string> changedProperties)
        {
            CredentialId = credentialId;
            Action = action;
            Item = item;
            ChangedProperties = changedProperties ?? new List<string>();
        }

        /// <summary>
        /// Die Anmeldung, von der die Änderung kommt
        /// </summary>
        public Guid CredentialId { get; private set; }

        /// <summary>
        /// Die Art der Änderung
        /// </summary>
        public NotifyCollectionChangedAction Action { get; private set; }

        /// <summary>
        /// Die geänderte Entität
        /// </summary>
        public EntityBase Item { get; private set; }

        /// <summary>
        /// Die Namen der geänderten Eigenschaften
        /// </summary>
        public List<string> ChangedProperties { get; private set; }
    }
}
