/*
 * Contract for a main-menu entry holding its MainWindow and back-navigation flag, with async
 * preparation, back navigation and key handling.
 */
using System.Threading.Tasks;
using System.Windows.Input;

namespace POSCelulares_WPF.Interfaces
{
    public interface IMainMenuItem
    {
        MainWindow MainWindow { get; set; }
        bool CanGoBack { get; set; }

        string DisplayName { get; }
        string Glyph { get; }

        Task PrepareAsync();

        Task GoBack();

        Task OnKeyDown(Key key);
    }
}
