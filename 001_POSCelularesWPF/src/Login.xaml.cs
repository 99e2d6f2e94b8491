/*
 * Runs the login window: it checks the system clock, signs in through the API, then switches to
 * the main window. It also keeps the signed-in user and that user's settings in static members,
 * which other code reads for permission checks and authorization gates. Clicking login checks the
 * clock, then calls Login. On success it loads the user, settings, token and business info, opens
 * SQLite and hands control to MainWindow, in that order. Connection failures and a wrong clock
 * both end in an application shutdown. Loading the window first runs the app updater.
 */
using CSharpFunctionalExtensions;
using MahApps.Metro.Controls;
using Ookii.Dialogs.Wpf;
using POSCelulares_WPF.API;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Velopack.Exceptions;
using MivoRio.Persistence.Common.Enums.dbo;

namespace POSCelulares_WPF {
    /// <summary>
    /// Lógica de interacción para Login.xaml
    /// </summary>
    public partial class Login : Window, INotifyPropertyChanged {
        /// <summary>
        /// Static, so it outlives this window; every permission property below reads it. Success in
        /// ButtonLogin_Click replaces it with the API's user.
        /// </summary>
        public static Usuario CurrentUser { get; private set; } = new Usuario();
        public static Dictionary<string, string> CurrentUserSettings { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Delegates to the stored user, so the answer changes as soon as CurrentUser is replaced
        /// after a login.
        /// </summary>
        public static bool CurrentUserHasPermission(RolePermission permission) {
            return CurrentUser.HasPermission(permission);
        }

        public static bool IsCurrentUserAdmin => CurrentUser.IsAdmin;

        /// <summary>
        /// Computed on each read, not cached; each flag maps one window to one permission of the
        /// current user.
        /// </summary>
        public static bool CorteCajaEnabled => CurrentUserHasPermission(RolePermission.Ver_Ventana_Corte);
        public static bool BitacoraEnabled => CurrentUserHasPermission(RolePermission.Ver_Ventana_Bitacora);
        public static bool InventarioEnabled => CurrentUserHasPermission(RolePermission.Ver_Ventana_Inventario);
        public static bool PendientesEnabled => CurrentUserHasPermission(RolePermission.Ver_Ventana_Pendientes);
        public static bool ClientesEnabled => CurrentUserHasPermission(RolePermission.Ver_Ventana_Clientes);
        public static bool ReportesEnabled => CurrentUserHasPermission(RolePermission.Ver_Ventana_Reportes);

        /// <summary>
        /// Awaits the authorization check first; on false it runs the optional onUnauthorized
        /// action and never calls callback. An exception thrown by authCallback reaches the caller.
        /// </summary>
        public static async Task DoWithAuthorization(Func<Task> callback, Func<Task<bool>> authCallback, Action onUnauthorized = null) {
            if (!await authCallback()) {
                onUnauthorized?.Invoke();
                return;
            }

            await callback();
        }

        /// <summary>
        /// Same gate as the async overload, for a synchronous callback; callback runs after the
        /// awaited check.
        /// </summary>
        public static async Task DoWithAuthorization(Action callback, Func<Task<bool>> authCallback, Action onUnauthorized = null) {
            if (!await authCallback()) {
                onUnauthorized?.Invoke();
                return;
            }

            callback();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "") {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _loginInProgress = false;
        /// <summary>
        /// CanLogin depends on this flag, so changing it also raises CanLogin; otherwise the bound
        /// login button would keep a stale enabled state.
        /// </summary>
        public bool LoginInProgress {
            get => _loginInProgress;
            set {
                if (_loginInProgress != value) {
                    _loginInProgress = value;
                    NotifyPropertyChanged(nameof(LoginInProgress));
                    NotifyPropertyChanged(nameof(CanLogin));
                }
            }
        }

        private bool _isAppUpdating = false;
        public bool IsAppUpdating {
            get => _isAppUpdating;
            set {
                if (_isAppUpdating != value) {
                    _isAppUpdating = value;
                    NotifyPropertyChanged(nameof(IsAppUpdating));
                }
            }
        }

        private int _updateProgress = 0;
        public int UpdateProgress {
            get => _updateProgress;
            set {
                if (_updateProgress != value) {
                    _updateProgress = value;
                    NotifyPropertyChanged(nameof(UpdateProgress));
                }
            }
        }

        /// <summary>
        /// Reads the controls directly rather than backing fields, so the text and password change
        /// handlers must raise this property themselves. Example: username "ana", password empty
        /// gives false.
        /// </summary>
        public bool CanLogin {
            get {
                return !LoginInProgress && !Misc.NullOrWhitespace(textboxUsername.Text) && !Misc.NullOrWhitespace(passwordbox.Password);
            }
        }

        public Login() {
            InitializeComponent();

            // Reset is called on the shared static user before any binding, so a new login window
            // does not start from the previous session's user object.
            CurrentUser.Reset();
            
            // The window binds to itself, so CanLogin, LoginInProgress and the update properties
            // are the binding sources.
            DataContext = this;
        }

        private async void ButtonLogin_Click(object sender, RoutedEventArgs e) {
            LoginInProgress = true;

            var username = textboxUsername.Text;
            var password = passwordbox.Password;

            try {
                // The clock check runs before sending credentials. Whatever the user answers, the
                // app shuts down after the prompt.
                if (await App.PriveNiaApi.CheckSystemTimeIsWrong()) {
                    LoginInProgress = false;

                    var adjustDateTimeStr = "Parece que la fecha y/u hora de Windows no está configurada correctamente.\n¿Deseas abrir la configuración para corregirla?";
                    if (MessageBox.Show(adjustDateTimeStr, "Fecha incorrecta", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes) {
                        // Older Windows versions open the classic date and time control panel;
                        // Windows 10 and later open the settings page instead.
                        if (!OSVersionHelper.IsWindows10OrGreater) Process.Start("timedate.cpl");
                        else Process.Start("ms-settings:dateandtime");
                    }
                    this.Exit();
                    return;
                }

                var loginResult = await App.PriveNiaApi.Authentication.Login(username, password);

                // Failures are told apart by the error text. Device limit and expiry match on a
                // substring, "Denegado" must match exactly, and any other text goes to a plain
                // message box.
                if (loginResult.IsFailure) {
                    LoginInProgress = false;

                    if (loginResult.Error.Contains("límite de dispositivos")) {
                        // Captures the digits after an opening parenthesis that are followed by a
                        // space and a dash. Example: an error containing "(3 - ...)" gives "3",
                        // and the link path ends in that number; with no match the path stays
                        // empty.
                        string pattern = @"\(([0-9]+) -.*"; // Extracts the plan level ID from the message
                        string websitePath = "";

                        if (Regex.IsMatch(loginResult.Error, pattern)) {
                            string planLevelID = Regex.Match(loginResult.Error, pattern).Groups[1].Value.Trim();
                            websitePath = $"privenia/negocio/{planLevelID}";
                        }

                        var mainContent =
                              $"{loginResult.Error}\n"
                            + $"Si deseas cambiar el nivel de licencia, <a href=\"https://alrolia.example/online/productos/{websitePath}\">puedes modificar este negocio desde el panel MivoRio Online</a>.\n"
                            + $"También puedes consultar <a href=\"https://youtu.be/LR4Rd1K-o-A\">cómo reiniciar los dispositivos ligados</a>.";

                        DisplayToastMessage("Error", "Límite de dispositivos", mainContent);
                    } else if (loginResult.Error.Contains("expiró")) {
                        var mainContent = $"{loginResult.Error}\n"
                            + "<a href=\"https://youtu.be/Wz0HV_tcqWQ\">¿Cómo renovar mi licencia?</a>";
                        DisplayToastMessage("Error", "Licencia expirada", mainContent);
                    } else if (loginResult.Error.Equals("Denegado", StringComparison.Ordinal)) {
                        var mainContent = $"No es posible autorizar este inicio de sesión. ¿La fecha y hora de Windows es correcta?";
                        DisplayToastMessage("Error", "Acceso denegado", mainContent);
                    } else MessageBox.Show(loginResult.Error, "Error");

                    return;
                }

                // After this point the session is live: later steps read CurrentUser and
                // CurrentUserSettings.
                CurrentUser = loginResult.Value;
                // The dictionary is static, so the previous user's keys are cleared first. Keys are
                // then written one by one, and a setting with no value is stored as null.
                CurrentUserSettings.Clear();
                foreach (var val in CurrentUser.UserSettings.KeyValues) {
                    // Later assignments overwrite earlier values for the same key, so a repeated
                    // key keeps its last value.
                    CurrentUserSettings[val.Key] = val.Value?.Value;
                }

                // The token is handed to the API client before the business info request that
                // follows.
                App.PriveNiaApi.SetAuthorizationHeader(CurrentUser.UserToken.Token);

                // TallerInfo has to be loaded here, because VerifyLicenceExpiration reads its
                // expiration date after the main window opens.
                App.Current.TallerInfo = await App.PriveNiaApi.Talleres.GetTallerInfo();

                // The local database connection is opened before MainWindow is constructed and
                // initialized.
                SQLiteHelper.OpenConnection();

                // The main window is initialized and shown before this window closes, so one
                // window stays open during the switch.
                var mainWin = new MainWindow();
                await mainWin.Initialize();
                mainWin.Show();
                this.Close();

                // The reminder is owned by the main window, because this window is already closed.
                VerifyLicenceExpiration(mainWin);

                await mainWin.PostInitialize();
            } catch (System.Net.Http.HttpRequestException ex) {
                DisplayConnectionError(ex);
            } catch (ApiException ex) {
                DisplayConnectionError(ex);
            } catch (TaskCanceledException ex) {
                // HttpClient reports a request timeout as a cancelled task.
                DisplayConnectionError(ex);
            }
        }

        private void TaskDialog_HyperLinkClicked(object sender, HyperlinkClickedEventArgs e) {
            // Receives the href of any link clicked in a toast dialog and starts it as a process.
            Process.Start(e.Href);
        }

        private void DisplayConnectionError(Exception ex) {
            // Blurs the login window behind the modal dialog; the blur is never removed, because
            // the app exits next.
            this.Effect = new System.Windows.Media.Effects.BlurEffect();

            // The exception message is shown only in the collapsible footer, under the generic
            // instruction.
            var additionalInfo = ex.Message;

            using (TaskDialog popupDialog = new TaskDialog() {
                WindowTitle = "Error de conexión",
                MainIcon = TaskDialogIcon.Information,
                MainInstruction = "No se pudo conectar con el servidor. Asegúrese de que exista conexión a Internet.",
                ExpandedInformation = additionalInfo,
                ExpandFooterArea = true,
                Buttons = { new TaskDialogButton(ButtonType.Ok) }
            }) {
                popupDialog.ShowDialog();
            }
            this.Exit();
        }

        /// <summary>
        /// Passes straight through to the API check; it does not touch CurrentUser.
        /// </summary>
        public static async Task<bool> VerifyPassword(string username, string pass) {
            return await App.PriveNiaApi.Authentication.CheckPassword(username, pass);
        }

        private void VerifyLicenceExpiration(Window mainWin) {
            // Only warns within the last 7 days, including the expiry day itself.
            if (CheckLicenceExpiresWithin(7, out int remDays)) {
                var content = $"La licencia expira en {remDays} días.";

                using (TaskDialog popupDialog = new TaskDialog() {
                    WindowTitle = "Recordatorio",
                    MainIcon = TaskDialogIcon.Information,
                    MainInstruction = content,
                    ExpandedInformation = App.Current.DeviceId,
                    ExpandFooterArea = true,
                    Buttons = { new TaskDialogButton(ButtonType.Ok) }
                }) {
                    popupDialog.ShowDialog(mainWin);
                }
            }
        }

        /// <summary>
        /// Both dates are midnight values, so the difference is a whole number of days. Example:
        /// expiry three days from today gives rem 3, remainingDays 3, and true. Expiry yesterday
        /// gives -1 and false.
        /// </summary>
        private bool CheckLicenceExpiresWithin(int days, out int remainingDays) {
            var today = DateTime.Today;

            var taller = App.Current.TallerInfo;
            double rem = (taller.FechaExpiracion.Date - today).TotalDays;
            remainingDays = (int)rem;
            return rem >= 0 && rem <= days;
        }

        private void Salir_Requested(object sender, System.Windows.Navigation.RequestNavigateEventArgs e) {
            Application.Current.Shutdown();
        }

        private void ChangeColorsOnPasswordBox(bool hayError) {
            if (hayError) {
                passwordbox.BorderBrush = System.Windows.Media.Brushes.Red;
                // Sets the MahApps focus and hover border brushes too; the plain border alone
                // would be replaced on focus or hover.
                passwordbox.SetValue(ControlsHelper.FocusBorderBrushProperty, System.Windows.Media.Brushes.Red);
                passwordbox.SetValue(ControlsHelper.MouseOverBorderBrushProperty, System.Windows.Media.Brushes.DarkRed);
            } else {
                // ClearValue restores the style's brushes rather than setting fixed colors.
                passwordbox.ClearValue(System.Windows.Controls.Control.BorderBrushProperty);
                passwordbox.ClearValue(ControlsHelper.FocusBorderBrushProperty);
                passwordbox.ClearValue(ControlsHelper.MouseOverBorderBrushProperty);
            }
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e) {
            try {
                // NotInstalledException is ignored, so the username box still gets focus; other
                // exceptions are not caught.
                await App.Current.UpdateApp();
            } catch (NotInstalledException) {
            }

            textboxUsername.Focus();
        }

        private void Exit() {
            Application.Current.Shutdown();
        }

        private void ButtonSalir_Click(object sender, RoutedEventArgs e) {
            // The button only forwards to the exit link, so both end in Salir_Requested.
            linkSalir.DoClick();
        }

        private void Passwordbox_PasswordChanged(object sender, RoutedEventArgs e) {
            // Typing in the password box clears the red error border and refreshes the login
            // button's state.
            NotifyPropertyChanged(nameof(CanLogin));
            ChangeColorsOnPasswordBox(false);
        }

        private void TextboxUsername_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            NotifyPropertyChanged(nameof(CanLogin));
        }

        /// <summary>
        /// EnableHyperlinks lets the anchor tags in content become clickable; clicks go to
        /// TaskDialog_HyperLinkClicked.
        /// </summary>
        private void DisplayToastMessage(string windowTitle, string mainInstruction, string content) {
            using (TaskDialog dialog = new TaskDialog()) {
                dialog.WindowTitle = windowTitle;
                dialog.MainIcon = TaskDialogIcon.Error;
                dialog.MainInstruction = mainInstruction;
                dialog.Content = content;
                dialog.ExpandFooterArea = true;
                dialog.EnableHyperlinks = true;
                dialog.HyperlinkClicked += TaskDialog_HyperLinkClicked;
                dialog.Buttons.Add(new TaskDialogButton(ButtonType.Ok));
                dialog.ShowDialog();
            }
        }

        private void LinkWebpage_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e) {
            // Opens a fixed web address no matter which link raised the event.
            Process.Start("https://alrolia.example/online");
        }
    }
}
