using System.Collections.Generic;

namespace QUAREFEN.Funkspiel.DataAccess
{
    /// <summary>
    /// Stellt einen Cache list cache
    /// </summary>
    public abstract class BaseCache
    {
        protected BaseCache()
        {
            // Each instance keeps its own dictionary, and keys are compared case-sensitively.
            Items = new Dictionary<string, object>();
        }

        /// <summary>
        /// Das Synglton-Object von diesem <see cref="BaseCache"/>
        /// </summary>
        protected static BaseCache Instance
        {
            get
            {
                return _NOTUSE_Instance;
            }
            set
            {
                // Once a non-null instance is set, it cannot be replaced or cleared, and setting
                // it again throws. Setting null while the slot is empty is allowed.
                if (_NOTUSE_Instance != null)
                {
                    throw new System.InvalidOperationException("Instanz bereits initialisiert");
                }

                _NOTUSE_Instance = value;
            }
        }

        /// <summary>
        /// Ein interner Wert für die <see cref="Instance"/>
        /// </summary>
        private static BaseCache _NOTUSE_Instance;

        /// <summary>
        /// Gibt die Sammlung an die für dieser Wert gehalten wird
        /// </summary>
        public Dictionary<string, object> Items { get; private set; }

        /// <summary>
        /// Ruft ein Objekt aus den Caches ab
        /// </summary>
        /// <param name="key">Der Schlüssel der Daten der geladen werden soll</param>
        /// <returns>Das Objekt welches im Cache liegt</returns>
        public object Get(string key)
        {
            // An unknown key gives null. A null key throws ArgumentNullException.
            if (Items.ContainsKey(key))
            {
                return Items[key];
            }

            return null;
        }

        /// <summary>
        /// Ruft ein Objekt aus den Caches ab
        /// </summary>
        /// <typeparam name="T">Das Objekt welches im Cache liegt</typeparam>
        /// <param name="key">Der Schlüssel der Daten der geladen werden soll</param>
        /// <returns>Das Objekt welches im Cache liegt</returns>
        public T Get<T>(string key)
        {
            // For a value type T, an unknown key throws when unboxing null. A stored value of
            // another type throws InvalidCastException.
            return (T)Get(key);
        }

        /// <summary>
        /// Setzt ein Objekt im Cache
        /// </summary>
        /// <param name="key">Der Schlüssel der Daten der geladen werden soll</param>
        /// <param name="value">Das Objekt welches im Cache liegt</returns>
        public void Set(string key, object value)
        {
            // Adds a new entry or overwrites the one under the same key.
            Items[key] = value;
        }
    }
}
