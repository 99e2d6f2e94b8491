/*
 * Shows a single message dialog whose appearance is chosen by a type string. Each Show method sets
 * the type, title and text, then opens the dialog and returns the button the user pressed. Setting
 * MessageType also raises notifications for the five Is*Type flags, which compare it against the
 * constants, so the XAML can switch the visuals. Question and Warning set the button texts,
 * falling back to "Sí" and "No". Info, Success and Error leave the button texts as they were, so
 * on a reused instance they keep whatever an earlier question or warning set.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace POSCelulares_WPF.ContentDialogs
{
    /// <summary>
    /// Lógica de interacción para MessageDialog.xaml
    /// </summary>
    public partial class MessageDialog : AppContentDialog, INotifyPropertyChanged
    {
        /// <summary>
        /// The only values the Show methods assign to MessageType. The Is*Type properties compare
        /// against these exact strings with ordinal equality.
        /// </summary>
        const string _typeInfo = "Info";
        const string _typeSuccess = "Success";
        const string _typeError = "Error";
        const string _typeQuestion = "Question";
        const string _typeWarning = "Warning";

        string _messageType;
        string _messageTitle;
        string _message;

        public MessageDialog()
        {
            InitializeComponent();
        }

        #region EVENT HANDLERS

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion EVENT HANDLERS

        #region PROPERTIES

        public string MessageType
        {
            get { return _messageType; }
            // The five flags have no setters, so their change is announced here whenever the type
            // changes.
            set { _messageType = value; NotifyPropertyChanged(); NotifyPropertyChanged(nameof(IsInfoType)); NotifyPropertyChanged(nameof(IsSuccesType)); NotifyPropertyChanged(nameof(IsErrorType)); NotifyPropertyChanged(nameof(IsQuestionType)); NotifyPropertyChanged(nameof(IsWarningType)); }
        }

        public string MessageTitle
        {
            get { return _messageTitle; }
            set { _messageTitle = value; NotifyPropertyChanged(); }
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// A null or unrecognized MessageType makes all five flags false.
        /// </summary>
        public bool IsInfoType
        {
            get { return MessageType == _typeInfo; }
        }

        public bool IsSuccesType
        {
            get { return MessageType == _typeSuccess; }
        }

        public bool IsErrorType
        {
            get { return MessageType == _typeError; }
        }

        public bool IsQuestionType
        {
            get { return MessageType == _typeQuestion; }
        }

        public bool IsWarningType
        {
            get { return MessageType == _typeWarning; }
        }

        #endregion PROPERTIES

        #region METHODS

        /// <summary>
        /// Title and text are set before ShowAsync so the bound content is in place when the dialog
        /// opens.
        /// </summary>
        new public Task<ModernWpf.Controls.ContentDialogResult> ShowInfo(string title, string message)
        {
            MessageType = _typeInfo;
            MessageTitle = title;
            Message = message;

            return ShowAsync();
        }

        new public Task<ModernWpf.Controls.ContentDialogResult> ShowSuccess(string title, string message)
        {
            MessageType = _typeSuccess;
            MessageTitle = title;
            Message = message;

            return ShowAsync();
        }

        new public Task<ModernWpf.Controls.ContentDialogResult> ShowError(string title, string message)
        {
            MessageType = _typeError;
            MessageTitle = title;
            Message = message;

            return ShowAsync();
        }

        /// <summary>
        /// Null primary and secondary texts fall back to "Sí" and "No". The close button text is
        /// assigned as given, including null.
        /// </summary>
        new public Task<ModernWpf.Controls.ContentDialogResult> ShowQuestion(string title, string message, string primaryButtonText = null, string secondaryButtonText = null, string closeButtonText = null)
        {
            MessageType = _typeQuestion;
            MessageTitle = title;
            Message = message;
            PrimaryButtonText = primaryButtonText ?? "Sí";
            SecondaryButtonText = secondaryButtonText ?? "No";
            CloseButtonText = closeButtonText;

            return ShowAsync();
        }

        /// <summary>
        /// Same button handling as ShowQuestion; only the type differs.
        /// </summary>
        new public Task<ModernWpf.Controls.ContentDialogResult> ShowWarning(string title, string message, string primaryButtonText = null, string secondaryButtonText = null, string closeButtonText = null)
        {
            MessageType = _typeWarning;
            MessageTitle = title;
            Message = message;
            PrimaryButtonText = primaryButtonText ?? "Sí";
            SecondaryButtonText = secondaryButtonText ?? "No";
            CloseButtonText = closeButtonText;

            return ShowAsync();
        }

        #endregion METHODS
    }
}
