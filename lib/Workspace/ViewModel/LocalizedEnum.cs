using System;
using System.Collections.Generic;
using System.Resources;

namespace QUAREFEN.Workspace.ViewModel
{
    /// <summary>
    /// Übersetzt die Werte einer Enumeration mit Texten aus den Ressourcen. Der Schlüssel ist
    /// "&lt;Typname&gt;_&lt;Wertname&gt;", z. B. "FileType_Wav".
    /// </summary>
    /// <typeparam name="T">Der Typ der Enumeration</typeparam>
    public class LocalizedEnum<T> where T : struct
    {
        private readonly ResourceManager resourceManager;

        public LocalizedEnum(ResourceManager resourceManager)
        {
            this.resourceManager = resourceManager;
        }

        /// <summary>
        /// Der Text des Wertes; ohne Eintrag in den Ressourcen der Name des Wertes.
        /// </summary>
        public string Convert(T value)
        {
            var key = typeof(T).Name + "_" + value;
            return resourceManager.GetString(key) ?? value.ToString();
        }

        /// <summary>
        /// Alle Werte der Enumeration mit ihren Texten
        /// </summary>
        public Dictionary<T, string> AllItems
        {
            get
            {
                var items = new Dictionary<T, string>();
                foreach (T value in Enum.GetValues(typeof(T)))
                {
                    items[value] = Convert(value);
                }

                return items;
            }
        }
    }
}
