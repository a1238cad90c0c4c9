/*
 * Steps the two server wizards' view models through StepCommand against a TeamSpeakQueryServer
 * started on Address with a fixed user, password and two voice ports. Steps finish on their own,
 * so every helper polls Step, Error, Ports or IsEnabled for up to ten seconds instead of reading
 * them at once. Open waits for the wizard's first run, which fails on the empty name, and then
 * fills in the fields. Press and PressForError advance one step and expect either success or an
 * error. The constructor and Dispose blank all TS2 and TS3 settings, so each wizard starts from
 * nothing.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.Properties;
using QUAREFEN.Funkspiel.ViewModel;
using QUAREFEN.Stubs;
using Xunit;

namespace QUAREFEN.Funkspiel.Tests
{
    public class TeamSpeakWizardTests : IDisposable
    {
        private const string Address = "127.0.0.2";
        private const string User = "serveradmin";
        private const string Password = "geheim";
        /// <summary>
        /// SelectPort picks the second port, 9988, so a saved Port of 9988 shows the user's choice
        /// was stored rather than the first entry.
        /// </summary>
        private static readonly int[] Ports = { 9987, 9988 };
        /// <summary>
        /// Setting names without the TS2 or TS3 prefix; ClearSettings joins each one with both
        /// prefixes.
        /// </summary>
        private static readonly string[] Keys = { "Server", "User", "Password", "Port", "QueryPort", "IsActive", "LoginType", "ServerAlias" };

        public TeamSpeakWizardTests()
        {
            TestEnvironment.Init();
            ClearSettings();
        }

        public void Dispose()
        {
            ClearSettings();
        }

        private static ConfigurationService Settings
        {
            get { return ServiceFactory.Get<ConfigurationService>(); }
        }

        /// <summary>
        /// Attribute arguments must be constants, so the resource names are passed with nameof and
        /// looked up at run time in Resources.Culture. In the last case the address is right, but
        /// the server speaks the TeamSpeak2 protocol to the TeamSpeak3 wizard.
        /// </summary>
        [Theory]
        [InlineData("", nameof(Resources.TeamspeakErrorEmptyServername))]
        [InlineData("192.168.0.10", nameof(Resources.TeamspeakErrorInvalidServername))]
        [InlineData("10.0.0.10", nameof(Resources.TeamspeakErrorInvalidServername))]
        [InlineData("127.0.0.1", nameof(Resources.TeamspeakErrorInvalidServername))]
        [InlineData("localhost", nameof(Resources.TeamspeakErrorInvalidServername))]
        [InlineData("http://ts.example.org", nameof(Resources.TeamspeakErrorInvalidServername))]
        [InlineData("ts.example.org:9987", nameof(Resources.TeamspeakErrorServernamePort))]
        [InlineData("127.0.0.3", nameof(Resources.TeamspeakErrorServerNotFound))]
        [InlineData(Address, nameof(Resources.TeamspeakErrorInvalidServer))]
        public void TheWizardRefusesTheServerName(string serverName, string error)
        {
            using (var teamSpeak2 = Start(TeamSpeakQueryServer.Protocol.TeamSpeak2))
            {
                var viewModel = new TeamSpeak3ServerViewModel();
                Open(viewModel, teamSpeak2);
                viewModel.Server = serverName;

                Assert.Equal(Resources.ResourceManager.GetString(error, Resources.Culture), PressForError(viewModel));
                // A refused server name leaves the wizard on its first step.
                Assert.Equal(0, viewModel.Step);
            }
        }

        [Fact]
        public void TeamSpeak3WizardRefusesAWrongLoginThenLoadsPortsSendsTheTestMessageAndSaves()
        {
            using (var server = Start(TeamSpeakQueryServer.Protocol.TeamSpeak3))
            {
                var viewModel = new TeamSpeak3ServerViewModel();
                Open(viewModel, server);
                viewModel.ServerAlias = "Leitstelle";
                // In this wizard the login is checked on the way to step 2, before the ports are
                // loaded; the TS2 wizard below checks it after the port step.
                Press(viewModel, 1);

                viewModel.Password = "falsch";
                Assert.Equal(Resources.TeamspeakErrorInvalidUser, PressForError(viewModel));
                viewModel.Password = Password;
                Press(viewModel, 2);

                SelectPort(viewModel);
                Press(viewModel, 3);
                // Step 3 sends the test message. Pressing on is allowed only once the server has
                // recorded it and the view model is enabled again.
                WaitFor(() => server.Messages.Contains(Resources.TeamspeakTestMessage) && viewModel.IsEnabled);
                Press(viewModel, 4);
                Press(viewModel, 5);

                AssertSaved("TS3", server);
                Assert.Equal("Leitstelle", Settings.Get("TS3ServerAlias"));
            }
        }

        [Fact]
        public void TeamSpeak2WizardLoadsPortsRefusesAWrongLoginThenSendsTheTestMessageAndSaves()
        {
            using (var server = Start(TeamSpeakQueryServer.Protocol.TeamSpeak2))
            {
                var viewModel = new TeamSpeak2ServerViewModel();
                Open(viewModel, server);
                viewModel.LoginType = "Account";
                Press(viewModel, 1);

                SelectPort(viewModel);
                Press(viewModel, 2);

                viewModel.Password = "falsch";
                Assert.Equal(Resources.TeamspeakErrorInvalidUser, PressForError(viewModel));
                viewModel.Password = Password;
                Press(viewModel, 3);
                WaitFor(() => server.Messages.Contains(Resources.TeamspeakTestMessage) && viewModel.IsEnabled);
                Press(viewModel, 4);
                Press(viewModel, 5);

                AssertSaved("TS2", server);
                Assert.Equal("Account", Settings.Get("TS2LoginType"));
            }
        }

        private static TeamSpeakQueryServer Start(TeamSpeakQueryServer.Protocol protocol)
        {
            // Query port 0 is passed here; Open reads the port to use back from server.QueryPort.
            var server = new TeamSpeakQueryServer(protocol, Address, 0, User, Password, Ports);
            server.Start();
            return server;
        }

        /// <summary>
        /// Waits for the run the wizard starts on its own (it stops at the empty server name) and
        /// fills in what the user types.
        /// </summary>
        private static void Open<T>(TeamSpeakServerViewModel<T> viewModel, TeamSpeakQueryServer server)
            where T : TeamSpeakServer, new()
        {
            WaitFor(() => viewModel.Error == Resources.TeamspeakErrorEmptyServername && viewModel.IsEnabled);
            viewModel.Server = Address;
            viewModel.QueryPort = server.QueryPort;
            viewModel.User = User;
            viewModel.Password = Password;
            viewModel.IsActive = true;
        }

        private static void Press<T>(TeamSpeakServerViewModel<T> viewModel, int step)
            where T : TeamSpeakServer, new()
        {
            viewModel.StepCommand.Execute(null);
            WaitFor(() => viewModel.Step == step);
            // A successful step leaves Error null.
            Assert.Null(viewModel.Error);
        }

        private static string PressForError<T>(TeamSpeakServerViewModel<T> viewModel)
            where T : TeamSpeakServer, new()
        {
            string error = null;
            // The handler records the error at the moment it is raised, so a value that is cleared
            // again later is not missed. The wait also needs IsEnabled, so the step has finished
            // before the test types anything new.
            PropertyChangedEventHandler handler = (sender, e) =>
            {
                if (e.PropertyName == nameof(viewModel.Error) && viewModel.Error != null)
                {
                    error = viewModel.Error;
                }
            };

            viewModel.PropertyChanged += handler;
            viewModel.StepCommand.Execute(null);
            WaitFor(() => error != null && viewModel.IsEnabled);
            // Removing the handler keeps errors from later steps out of this capture.
            viewModel.PropertyChanged -= handler;
            return error;
        }

        private static void SelectPort<T>(TeamSpeakServerViewModel<T> viewModel)
            where T : TeamSpeakServer, new()
        {
            WaitFor(() => viewModel.Ports.Count > 0 && viewModel.IsEnabled);
            // The wizard must list the ports in the order the server reports them.
            Assert.Equal(Ports, viewModel.Ports);
            viewModel.Port = Ports[1];
        }

        private static void AssertSaved(string prefix, TeamSpeakQueryServer server)
        {
            Assert.Equal(Address, Settings.Get(prefix + "Server"));
            Assert.Equal(User, Settings.Get(prefix + "User"));
            Assert.Equal(Password, Settings.Get(prefix + "Password"));
            // The invariant culture matches the stored text whatever the thread's culture is.
            Assert.Equal(Ports[1].ToString(CultureInfo.InvariantCulture), Settings.Get(prefix + "Port"));
            Assert.Equal(server.QueryPort.ToString(CultureInfo.InvariantCulture), Settings.Get(prefix + "QueryPort"));
            Assert.Equal(bool.TrueString, Settings.Get(prefix + "IsActive"));
        }

        private static void WaitFor(Func<bool> condition)
        {
            // SpinUntil returns false once ten seconds pass, so a stuck wizard fails the test
            // instead of hanging it.
            Assert.True(SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(10)));
        }

        /// <summary>
        /// The wizards start from the saved settings, and an active saved server would get the game
        /// server's messages in other tests.
        /// </summary>
        private static void ClearSettings()
        {
            foreach (var prefix in new[] { "TS2", "TS3" })
            {
                foreach (var key in Keys)
                {
                    // Null is written for each of the sixteen prefixed keys, so no active server
                    // is left saved for the next test.
                    Settings.Set(prefix + key, null);
                }
            }
        }
    }
}
