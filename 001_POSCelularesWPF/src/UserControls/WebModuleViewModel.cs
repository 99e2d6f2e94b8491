/*
 * Holds the web module's list of links, the selected link, and two flags that the view sets: one
 * when the browser is initialized and one when it is not available. The constructor adds two fixed
 * links, and PrepareAsync selects the first. WebModule navigates to that link once the browser is
 * ready.
 */
using POSCelulares_WPF.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace POSCelulares_WPF.UserControls
{
	public class WebModuleViewModel : ViewModelBase
	{
		private Link _selectedLink;

		private bool _webViewInitialized;

		private bool _webViewNotAvailable;

		/// <summary>
		/// A plain List, so links added after construction send no change notice to bindings.
		/// </summary>
		public List<Link> Links { get; set; } = new List<Link>();

		public MainWindow MainWindow { get; set; }

		public string DisplayName => "Módulos web";

		public string Glyph => "\ue12b";

		public Link SelectedAppLink
		{
			get
			{
				return _selectedLink;
			}
			set
			{
				SetProperty(ref _selectedLink, value, "SelectedAppLink");
			}
		}

		public bool WebViewInitialized
		{
			get
			{
				return _webViewInitialized;
			}
			set
			{
				SetProperty(ref _webViewInitialized, value, "WebViewInitialized");
			}
		}

		public bool WebViewNotAvailable
		{
			get
			{
				return _webViewNotAvailable;
			}
			set
			{
				SetProperty(ref _webViewNotAvailable, value, "WebViewNotAvailable");
			}
		}

		public WebModuleViewModel()
		{
			Links.Add(new Link("Tienda en línea", "https://tienda.example/online/catalogo-servidor-codigos"));
			Links.Add(new Link("Catálogo de accesorios", "https://catalogo.example"));
		}

		public Task PrepareAsync()
		{
			// First throws if Links is empty.
			SelectedAppLink = Links.First();
			return Task.CompletedTask;
		}
	}
}
