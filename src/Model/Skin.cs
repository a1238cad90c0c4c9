using System;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.Model
{
    /// <summary>
    /// Repräsentiert einen Skin
    /// </summary>
    public class Skin
    {
        /// <summary>
        /// Gibt den Namen dieses Skins an
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gibt das ViewModel dieses Skins an
        /// </summary>
        public virtual WorkspaceViewModel ViewModel { get; set; }

        /// <summary>
        /// Initialisiert eine neue instanz der <see cref="Skin"/>-Klasse
        /// </summary>
        /// <param name="name">Gibt den Namen dieses Skins an</param>
        /// <param name="viewModel">Gibt das ViewModel dieses Skins an</param>
        protected Skin(string name, WorkspaceViewModel viewModel)
        {
            this.Name = name;
            // In Skin<T> this assignment goes through the overridden setter, which stores the
            // value unchanged, including null.
            this.ViewModel = viewModel;
        }

        /// <summary>
        /// Gibt den Test dieses Skins aus
        /// </summary>
        public override string ToString()
        {
            // Returns the name, so a skin shown as plain text displays its name.
            return this.Name;
        }
    }

    /// <summary>
    /// Repräsentiert einen Skin
    /// </summary>
    /// <typeparam name="T">Gibt an von welchem Typ das ViewModel sein muss</typeparam>
    public class Skin<T> : Skin
        where T : WorkspaceViewModel, new()
    {
        /// <summary>
        /// Gibt das ViewModel dieses Skins an
        /// </summary>
        public override WorkspaceViewModel ViewModel
        {
            get
            {
                // The view model is created lazily on the first read, using the parameterless
                // constructor that T must have. Setting it to null makes the next read create a
                // fresh instance.
                if (base.ViewModel == null)
                {
                    // The result is the same as new T(), a new instance each time this branch
                    // runs.
                    base.ViewModel = Activator.CreateInstance<T>();
                }

                return base.ViewModel;
            }
            set
            {
                base.ViewModel = value;
            }
        }

        /// <summary>
        /// Initialisiert eine neue instanz der <see cref="Skin&lt;T>"/>-Klasse
        /// </summary>
        /// <param name="name">Gibt den Namen dieses Skins an</param>
        /// <param name="viewModel">Gibt das ViewModel dieses Skins an</param>
        public Skin(string name, T viewModel) : base(name,viewModel) { }

        /// <summary>
        /// Initialisiert eine neue instanz der <see cref="Skin&lt;T>"/>-Klasse
        /// </summary>
        /// <param name="name">Gibt den Namen dieses Skins an</param>
        public Skin(string name)
            : this(name, null) { }

        /// <summary>
        /// Gibt den Test dieses Skins aus
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }
}
