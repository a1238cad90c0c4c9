/*
 * Wraps one vehicle for the communication overview. It adds commands to answer the vehicle's
 * report with a chosen state and to set its own state, and both save the model through the vehicle
 * service. It exposes the color of the current state and re-announces it whenever the model's
 * State property changes.
 */
namespace QUAREFEN.Funkspiel.ViewModel
{
    using System;
    using Client.Services;
    using Common;
    using DataAccess;
    using Workspace.ViewModel;
    using System.Windows.Media;


    internal class CommunicationItemViewModel : VehicleViewModel
    {

        #region Konstruktoren

        public CommunicationItemViewModel()
        {
            this.AllStates = GlobalRepositoryCache.LstStateViewModel;
            this.AnswerCommand = new Command(Answer);
            this.ChangeStateCommand = new Command(SetState);
        }

        #endregion

        #region Eigenschaften

        public LstStateRepositoryViewModel AllStates { get; private set; }

        public Command AnswerCommand { get; private set; }

        public Command ChangeStateCommand { get; private set; }

        private String answered;
        public String Answered
        {
            get { return this.answered; }
            set
            {
                if (this.answered == value)
                    return;

                this.answered = value;

                OnPropertyChanged("Answered");
            }
        }
        public Brush StateColor {
            get {
                if(StateInstance == null) return null;
                return this.StateInstance.Color;
            }
        }
        /// <summary>
        /// Without forwarding State as StateColor, bindings to the color would keep showing the
        /// previous state's brush.
        /// </summary>
        protected override void Model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            base.Model_PropertyChanged(sender, e);
            if(e.PropertyName == "State") {
                OnPropertyChanged("StateColor");
            }
        }


        #endregion

        #region Methoden

        private void Answer(Object obj)
        {
            // Only a StateViewModel is accepted. Its Name becomes LeitstellenState, and Answered
            // is set to a marker string that Reset clears again.
            if(!(obj is StateViewModel))
                return;

            var state = obj as StateViewModel;

            LeitstellenState = state.Name;
            Service.Save(Model);

            Answered = "ü";
        }

        private void SetState(Object obj)
        {
            // Needs a string parameter and a loaded Model, since the change is saved straight
            // away.
            if(!(obj is String) || Model == null)
                return;

            State = obj as String;
            Service.Save(Model);

        }

        public void Reset()
        {
            Answered = String.Empty;
        }

        #endregion

    }
}
