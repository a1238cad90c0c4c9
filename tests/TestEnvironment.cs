using System;
using System.IO;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Stubs;

namespace QUAREFEN.Funkspiel.Tests
{
    /// <summary>
    /// Gives the test run its own per-user folder and logs test users in at the game server stand-in.
    /// </summary>
    internal static class TestEnvironment
    {
        static TestEnvironment()
        {
            // Mono reads the per-user folder from XDG_CONFIG_HOME; common.config and login.config land there.
            var folder = Path.Combine(Path.GetTempPath(), "brariZo-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
        }

        /// <summary>
        /// Makes sure the per-user folder is set before a test touches the configuration.
        /// </summary>
        public static void Init()
        {
        }

        /// <summary>
        /// A new account at the game server with the given password and rights.
        /// </summary>
        public static User AddUser(string password, params Right[] rights)
        {
            Init();
            var user = new User { Name = "user-" + Guid.NewGuid().ToString("N"), Password = password };
            foreach (var right in rights)
            {
                user.Rights.Add(right);
            }

            GameServer.Instance.AddUser(user);
            return user;
        }

        /// <summary>
        /// Logs a new account with the given rights in through the authentication service.
        /// </summary>
        public static User LogIn(params Right[] rights)
        {
            var user = AddUser("secret", rights);
            var login = new User { Name = user.Name, Password = "secret" };
            ServiceFactory.Get<AuthenticationService>().Login(login);
            return user;
        }
    }
}
