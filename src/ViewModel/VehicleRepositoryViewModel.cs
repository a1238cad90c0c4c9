namespace QUAREFEN.Funkspiel.ViewModel
{
    using System;

    using QUAREFEN.Funkspiel.Client.Services;
    using QUAREFEN.Funkspiel.Common;
    using QUAREFEN.Repository;

    /// <summary>
    /// Creates VehicleRepositoryVIewModel
    /// </summary>
    internal class VehicleRepositoryViewModel : EntityRepositoryViewModel<Vehicle, VehicleViewModel>
    {
        /// <summary>
        /// Gets all users.
        /// </summary>
        /// <value>
        /// All users.
        /// </value>
        public UserRepositoryViewModel AllUsers { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="VehicleRepositoryViewModel"/> class.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="allUsers">All users.</param>
        /// <exception cref="ArgumentNullException">allUsers</exception>
        public VehicleRepositoryViewModel(VehicleRepository repository, UserRepositoryViewModel allUsers)
            : base(repository)
        {
            // VehicleViewModel.User resolves a vehicle's crew through AllUsers, so null is
            // rejected here rather than on the first lookup.
            if (allUsers == null)
            {
                throw new ArgumentNullException(nameof(allUsers));
            }

            this.AllUsers = allUsers;
        }
    }
}
