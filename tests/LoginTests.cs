/*
 * Drives LoginViewModel against the GameServer and GatewayServer singletons and checks the states
 * and texts it reaches: a refused activation, an offline gateway, each refused login and a
 * successful login. Start runs on its own, so those tests wait up to ten seconds for AdornerError
 * to change. Login is asserted right after it returns. Tests that change shared state (AutoLogin,
 * the gateway message, the running game server, the minimum version) put it back in finally
 * blocks, because these objects outlive the test.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.Model;
using QUAREFEN.Funkspiel.Properties;
using QUAREFEN.Funkspiel.ViewModel;
using QUAREFEN.Stubs;
using Xunit;

namespace QUAREFEN.Funkspiel.Tests
{
    public class LoginTests
    {
        /// <summary>
        /// The call runs TestEnvironment's static constructor, which points the per-user folder at
        /// a fresh temporary directory before any configuration is read or written.
        /// </summary>
        public LoginTests()
        {
            TestEnvironment.Init();
        }

        [Fact]
        public void StartStopsAtTheRefusedActivationEvenWithAutoLogin()
        {
            // The General right keeps the login itself from being refused, and the stored
            // credentials below are correct, so only the activation can stop the run.
            var user = TestEnvironment.AddUser("secret", Right.General);
            LoginConfiguration.User = new User { Name = user.Name, Password = "secret" };
            LoginConfiguration.AutoLogin = true;
            var viewModel = new LoginViewModel();
            var states = new List<LoginState>();
            var errorShown = new ManualResetEventSlim();
            // Both the handler and the assertion lock the list, because the events may come from a
            // thread other than the test's.
            viewModel.StateChanged += (sender, e) => { lock (states) states.Add(e.Value); };
            viewModel.PropertyChanged += (sender, e) => { if (e.PropertyName == "AdornerError") errorShown.Set(); };

            try
            {
                // Before Start the view model sits at CheckForNewVersion.
                Assert.Equal(LoginState.CheckForNewVersion, viewModel.State);
                viewModel.Start();

                Assert.True(errorShown.Wait(TimeSpan.FromSeconds(10)));
                // Exactly these two states are expected: with AutoLogin on, the run still ends at
                // ActivationInvalid and never goes on to log in.
                lock (states) Assert.Equal(new List<LoginState> { LoginState.Activating, LoginState.ActivationInvalid }, states);
                Assert.Equal(Resources.ActivationInvalid, viewModel.AdornerText);
                Assert.Equal(Resources.NotActivated, viewModel.AdornerError);
            }
            finally
            {
                // AutoLogin is stored in the shared login configuration; leaving it on would start
                // automatic logins in later tests.
                LoginConfiguration.AutoLogin = false;
            }
        }

        [Fact]
        public void StartStopsAtAnOfflineGatewayWithItsMessage()
        {
            var viewModel = new LoginViewModel();
            var errorShown = new ManualResetEventSlim();
            viewModel.PropertyChanged += (sender, e) => { if (e.PropertyName == "AdornerError") errorShown.Set(); };
            // With this message set and the game server stopped, the run must stop at
            // GatewayFailure and show the gateway's message as AdornerError.
            GatewayServer.Instance.Message = "Wartung";
            GameServer.Instance.Stop();

            try
            {
                viewModel.Start();

                Assert.True(errorShown.Wait(TimeSpan.FromSeconds(10)));
                Assert.Equal(LoginState.GatewayFailure, viewModel.State);
                Assert.Equal("Wartung", viewModel.AdornerError);
            }
            finally
            {
                // Later tests log in at the same singleton, so it is restarted even when an
                // assertion above fails.
                GameServer.Instance.Start();
                GatewayServer.Instance.Message = null;
            }
        }

        [Theory]
        [InlineData("empty name")]
        [InlineData("empty password")]
        [InlineData("wrong password")]
        [InlineData("banned")]
        [InlineData("old version")]
        [InlineData("no rights")]
        public void LoginRefusalsShowTheirErrorAndReenableInput(string refusal)
        {
            // Only the "no rights" case gets an empty rights array. Every other case keeps
            // General, so exactly one cause of refusal applies per case.
            var user = TestEnvironment.AddUser("secret", refusal == "no rights" ? new Right[0] : new[] { Right.General });
            var viewModel = new LoginViewModel { Username = user.Name, Password = "secret" };
            string expected;
            // Each case spoils one input or server setting and picks the resource text the refusal
            // must show; the default case is "no rights".
            switch (refusal)
            {
                case "empty name":
                    viewModel.Username = string.Empty;
                    expected = Resources.EmptyUsername;
                    break;
                case "empty password":
                    viewModel.Password = string.Empty;
                    expected = Resources.EmptyPassword;
                    break;
                case "wrong password":
                    viewModel.Password = "wrong";
                    expected = Resources.WrongLogin;
                    break;
                case "banned":
                    // The expected text is formatted from the same DateTime that is passed to Ban,
                    // so it matches whatever the current culture's date format is.
                    var until = DateTime.Now.AddHours(1);
                    GameServer.Instance.Ban(user.Id, until);
                    expected = string.Format(Resources.UserBanned, until);
                    break;
                case "old version":
                    // A minimum of int.MaxValue.0 is higher than any possible client version, so
                    // the client always counts as outdated.
                    GameServer.Instance.MinimumVersion = new Version(int.MaxValue, 0);
                    expected = Resources.OldVersion;
                    break;
                default:
                    expected = Resources.NoWindow;
                    break;
            }

            try
            {
                viewModel.Login();
            }
            finally
            {
                // Resetting here, even if Login throws, keeps the raised minimum from refusing
                // logins in every later test.
                GameServer.Instance.MinimumVersion = null;
            }

            Assert.Equal(expected, viewModel.Error);
            // DoNothing is the state in which the input is enabled again after a refusal.
            Assert.Equal(LoginState.DoNothing, viewModel.State);
        }

        [Fact]
        public void LoginReachesTheWindowAndKeepsTheUserInLoginConfig()
        {
            var user = TestEnvironment.AddUser("secret", Right.General);
            var viewModel = new LoginViewModel { Username = user.Name, Password = "secret", AutoLogin = true };

            viewModel.Login();

            Assert.Equal(LoginState.LoadingWindow, viewModel.State);
            Assert.Equal(string.Empty, viewModel.Error);
            // Reloading from the file proves the user and the AutoLogin flag were written to disk,
            // not only kept in memory.
            ConfigurationFile.Reload();
            Assert.Equal(user.Name, LoginConfiguration.User.Name);
            // The comparison uses CryptedPassword, the form in which the password is kept.
            Assert.Equal(user.CryptedPassword, LoginConfiguration.User.CryptedPassword);
            Assert.True(LoginConfiguration.AutoLogin);
            LoginConfiguration.AutoLogin = false;
        }
    }
}
