/*
 * Shows a modal prompt that asks for one line of text and binds its message, input and button
 * captions to itself. The caller passes a title and message through ShowDialog(title, message) and
 * reads StringInput afterwards. Accept returns true with the typed text, Cancel returns true with
 * an empty string, and Escape returns false.
 */
using System.Windows;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Input;

namespace POSCelulares_WPF.Dialogs
{
    public partial class InputDialog : Window, INotifyPropertyChanged
    {
        private string _okButtonText = "Aceptar";
        private string _cancelButtonText = "Cancelar";
        private string _message;
        private string _stringInput;

        public InputDialog()
        {
            InitializeComponent();
            // Needed so the XAML bindings resolve against the properties below and see their
            // change notifications.
            DataContext = this;
        }

        public InputDialog(Window owner) : this()
        {
            Owner = owner;
        }

        public DialogActionResult ActionResult { get; set; }


        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                NotifyPropertyChanged();
            }
        }

        public string StringInput
        {
            get => _stringInput;
            set
            {
                _stringInput = value;
                NotifyPropertyChanged();
            }
        }

        public string OkButtonText
        {
            get => _okButtonText;
            set
            {
                // Null is ignored, so a caller can pass null to keep the default caption.
                if (value is null) return;
                _okButtonText = value;
                NotifyPropertyChanged();
            }
        }

        public string CancelButtonText
        {
            get => _cancelButtonText;
            set
            {
                if (value is null) return;
                _cancelButtonText = value;
                NotifyPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool? ShowDialog(string title, string message)
        {
            Title = title;
            Message = message;
            return ShowDialog();
        }

        /// <summary>
        /// Focuses the text box when the layout loads, so the user can type at once.
        /// </summary>
        private void SimpleStackPanel_Loaded(object sender, RoutedEventArgs e)
        {
            TextBoxInput.Focus();
        }

        private void ButtonAccept_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel still reports true. The caller tells it apart from Accept only by the empty
            // input.
            StringInput = string.Empty;
            DialogResult = true;
            Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // An accept with nothing typed returns an empty string instead of null.
            if (DialogResult == true && StringInput is null)
            {
                StringInput = string.Empty;
            }
            base.OnClosing(e);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Unlike Cancel, this returns false and leaves StringInput as it was.
                DialogResult = false;
                Close();
            }
        }
    }
}
