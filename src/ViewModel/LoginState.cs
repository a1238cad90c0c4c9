using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Common;
using System.Threading;

namespace QUAREFEN.Funkspiel.ViewModel
{
    /// <summary>
    /// Steps of the login window. Each value is set explicitly, so reordering members does not
    /// change the numbers. Keep them unique.
    /// </summary>
    public enum LoginState
    {
        Activating = 0,                 // Connecting to Gateway-Server
        ActivationInvalid = 1,          // Gateway-Server connection not successfull
                                        // OnLoginWindowChangeState->OnConfigurationDone
        OtherServer = 2,                // Abfrage Gatewayserver, weil nicht gefunden
        UpdateChecking = 3,             // Suchen nach Monitor-Update
        UpdateDownloading = 4,          // Download des Monitor-Updates
        UpdateExtract = 5,              // Entpacken des Monitor-Updates
        ValidateLogin = 6,              // Validieren Username+Password am Server, CheckLogin()
        SaveConfiguration = 7,          // Speichern der _db Settings in brariZo.exe.config

        /// <summary>
        /// Per the comments below, WindowLoaded marks a successful login. DoNothing, Shutdown and
        /// GatewayFailure end the window without one.
        /// </summary>
        LoadingWindow = 8,              // Laden der Fenster-Settings
        WindowLoaded = 9,               // Fenster-Settings geladen, Login War erfolgreich, LoginWindow schließt sich
        DoNothing = 10,                 // Close, Button [X] wurde rechts gedrückt
        Shutdown = 11,                  // Abort, Warten auf Activation oder Online durch den Timer beendet, OnWindowsClosing(), nicht Thread2 !
        GatewayFailure = 12,            // Online, Activation wurde nicht erfolgreich, nicht Thread2 !
                                        // OnLoginWindowChangeState->OnConfigurationDone
        CheckForNewVersion = 13,        // Startzustand, bevor Start() Gateway, Aktivierung und Update prüft
    }

}
