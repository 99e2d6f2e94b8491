/*
 * Hosts a WebView2 browser as a main-menu module that shows the link selected in its view model.
 * PrepareAsync prepares the view model, listens for selection changes, and defers browser setup to
 * the control's first Loaded event. There it creates an environment whose user data lives under
 * LOCALAPPDATA. After a successful start it navigates to the selected link and keeps the selection
 * and the main window's back state in step with the browser history. If the runtime is missing it
 * marks the module unavailable and offers to download and run the installer, then shuts the app
 * down.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Web.WebView2.Core;
using Ookii.Dialogs.Wpf;
using POSCelulares_WPF.Interfaces;
using POSCelulares_WPF.Models;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;

namespace POSCelulares_WPF.UserControls
{
	/// <summary>
	/// Lógica de interacción para WebModule.xaml
	/// </summary>
	public partial class WebModule : System.Windows.Controls.UserControl, IMainMenuItem
	{
		public WebModuleViewModel ViewModel { get; set; }

		public MainWindow MainWindow
		{
			get
			{
				return ViewModel.MainWindow;
			}
			set
			{
				ViewModel.MainWindow = value;
			}
		}

		public bool CanGoBack { get; set; }

		/// <summary>
		/// True only while HistoryChanged assigns SelectedAppLink, so that assignment does not
		/// trigger a navigation.
		/// </summary>
		private bool _syncingSelectedLink;

		public string DisplayName => ViewModel.DisplayName;

		public string Glyph => ViewModel.Glyph;

		public WebModule()
		{
			// The view model is set as DataContext before InitializeComponent, so XAML bindings
			// find it when they are built.
			ViewModel = App.Current.ServiceProvider.GetService<WebModuleViewModel>();
			DataContext = ViewModel;
			InitializeComponent();
		}

		public Task GoBack()
		{
			// Steps back in the browser history; when there is nothing to go back to, the main
			// window's back state is cleared instead.
			if (webView.CoreWebView2.CanGoBack)
			{
				webView.CoreWebView2.GoBack();
			}
			else
			{
				MainWindow.CanGoBack = false;
			}
			return Task.CompletedTask;
		}

		public Task OnKeyDown(Key key)
		{
			// The module handles no keys.
			return Task.CompletedTask;
		}

		public async Task PrepareAsync()
		{
			await ViewModel.PrepareAsync();
			ViewModel.PropertyChanged += ViewModel_PropertyChanged;
			// Declared as null first so the handler can refer to itself and unsubscribe, which
			// makes setup run on the first Loaded only.
			RoutedEventHandler setup = null;
			setup = async delegate
			{
				webView.Loaded -= setup;
				// Hooked before EnsureCoreWebView2Async so the completion result is not missed.
				webView.CoreWebView2InitializationCompleted += WebView_CoreWebView2InitializationCompleted;
				try
				{
					string environmentVariable = Environment.GetEnvironmentVariable("LOCALAPPDATA");
					// The data folder is LOCALAPPDATA\POScelulares\Data.
					string userDataFolder = Path.Combine(environmentVariable, "POScelulares", "Data");
					CoreWebView2Environment coreWebView2Environment = await CoreWebView2Environment.CreateAsync(null, userDataFolder);
					await webView.EnsureCoreWebView2Async(coreWebView2Environment);
				}
				catch (WebView2RuntimeNotFoundException)
				{
					// Set before asking, so the view shows the module as unavailable even if the
					// user declines.
					ViewModel.WebViewNotAvailable = true;
					try
					{
						await AskForWebView2Installation();
					}
					catch (Exception ex) when (ex is WebException || ex is System.ComponentModel.Win32Exception)
					{
						// The download failed or the elevation prompt was declined. The module stays
						// unavailable instead of the exception leaving this async void handler.
						MessageBox.Show("No se pudo instalar el motor de ejecución de WebView2.\nDETALLES: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
					}
				}
			};
			webView.Loaded += setup;
		}

		private async Task AskForWebView2Installation()
		{
			TaskDialogButton taskDialogButton = null;
			using (TaskDialog taskDialog = new TaskDialog
			{
				MainIcon = TaskDialogIcon.Warning,
				WindowTitle = "El motor de ejecución de WebView2 no está instalado",
				MainInstruction = "¿Quieres instalarlo ahora?",
				Content = "Si cancelas esta operación, la funcionalidad de módulos web no estará disponible.",
				ButtonStyle = TaskDialogButtonStyle.CommandLinks
			})
			{
				TaskDialogButton botonInstalar = new TaskDialogButton("Sí, instalar")
				{
					CommandLinkNote = "Se cerrará esta ventana y la instalación comenzará.",
					ElevationRequired = true
				};
				TaskDialogButton botonCancelar = new TaskDialogButton("Ahora no");
				taskDialog.Buttons.Add(botonInstalar);
				taskDialog.Buttons.Add(botonCancelar);
				// ShowDialog returns the clicked button, or null when the dialog is closed.
				taskDialogButton = taskDialog.ShowDialog(MainWindow);
			}
			// Only the install button has ElevationRequired set, so this check tells it apart from
			// "Ahora no" or a closed dialog.
			if (taskDialogButton?.ElevationRequired != true)
			{
				return;
			}
			using (WebClient client = new WebClient())
			{
				// A fixed name in the temp folder, so each attempt overwrites the previous
				// download.
				string filePath = Path.GetTempPath() + "MicrosoftEdgeWebview2Setup.exe";
				await MainWindow.DoWhileBusyAsync(async delegate
				{
					await client.DownloadFileTaskAsync(new Uri("https://go.microsoft.com/fwlink/p/?LinkId=2124703"), filePath);
				});
				Process process = new Process();
				ProcessStartInfo processStartInfo = new ProcessStartInfo
				{
					FileName = filePath,
					Arguments = "/install",
					Verb = "runas"
				};
				process.StartInfo = processStartInfo;
				process.Start();
				// The app shuts down right after starting the installer, without waiting for it.
				App.Current.Shutdown();
			}
		}

		private void WebView_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
		{
			// On success, dev tools are turned off, history changes are tracked and the current
			// selection is loaded; on failure the module is marked unavailable.
			if (e.IsSuccess)
			{
				ViewModel.WebViewInitialized = true;
				webView.CoreWebView2.Settings.AreDevToolsEnabled = false;
				webView.CoreWebView2.HistoryChanged += CoreWebView2_HistoryChanged;
				WebViewNavigate();
			}
			else
			{
				ViewModel.WebViewNotAvailable = true;
			}
		}

		private void CoreWebView2_HistoryChanged(object sender, object e)
		{
			MainWindow.CanGoBack = webView.CoreWebView2.CanGoBack;
			// This picks the first link whose URL starts the current address. The flag keeps
			// ViewModel_PropertyChanged from navigating to that link's root, so the page reached
			// stays shown.
			_syncingSelectedLink = true;
			// Find returns null when no link prefixes the current address, which clears the
			// selection.
			ViewModel.SelectedAppLink = ViewModel.Links.Find((Link x) => webView.CoreWebView2.Source.StartsWith(x.Url.ToString()));
			_syncingSelectedLink = false;
		}

		private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only selections coming from the user or view model navigate; ones synced from
			// history are skipped.
			if (e.PropertyName == "SelectedAppLink" && !_syncingSelectedLink)
			{
				WebViewNavigate();
			}
		}

		private void WebViewNavigate()
		{
			// Before the browser is ready, or with no selection, nothing happens. The first
			// selection made by PrepareAsync is loaded later by the initialization handler.
			if (webView != null && webView.CoreWebView2 != null && ViewModel.SelectedAppLink != null)
			{
				webView.CoreWebView2.Navigate(ViewModel.SelectedAppLink.Url.ToString());
			}
		}

		private void LinkInstallation_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			// Opens the link outside the app; Handled stops the hyperlink's own navigation.
			Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
			e.Handled = true;
		}

		private void ButtonOpenInBrowser_Click(object sender, RoutedEventArgs e)
		{
			// Opens the page currently shown in the browser outside the app.
			Process.Start(new ProcessStartInfo(webView.CoreWebView2.Source));
		}
	}
}
