using ModernWpf.Controls;
using POSCelulares_WPF.Validators;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace POSCelulares_WPF.ContentDialogs
{
    public partial class MyInputDialog : AppContentDialog
    {
        /// <summary>
        ///     <br>true si Login.IsCurrentUserAdmin es true e ignoreAdminIsCurrUser es false</br>
        ///     <br>Comprueba la contraseña del admin</br>
        /// </summary>
        /// <param name="ignoreAdminIsCurrUser"></param>
        public static Task<bool> VerifyAdminPasswordDialog(bool ignoreAdminIsCurrUser)
        {
            return VerifyAdminPasswordDialog(App.Current.CurrentActiveWindow, ignoreAdminIsCurrUser);
        }

        /// <summary>
        ///     <br>true si Login.IsCurrentUserAdmin es true e ignoreAdminIsCurrUser es false</br>
        ///     <br>Comprueba la contraseña del admin</br>
        /// </summary>
        /// <param name="ownerWindow"></param>
        /// <param name="ignoreAdminIsCurrUser"></param>
        public static async Task<bool> VerifyAdminPasswordDialog(Window ownerWindow, bool ignoreAdminIsCurrUser)
        {
            // An admin who is already logged in skips the prompt unless the caller forces it with
            // ignoreAdminIsCurrUser.
            if (Login.IsCurrentUserAdmin && !ignoreAdminIsCurrUser)
                return true;
            string response = await ShowPasswordDialog(ownerWindow, "Ingresa la contraseña de administrador.", "Comprobar permiso");
            // A cancelled password dialog gives null, and that null is what gets passed to
            // CheckAdminPassword.
            return await App.PriveNiaApi.Talleres.CheckAdminPassword(response);
        }
        public static async Task<bool> VerifyUserPasswordDialog(Window ownerWindow)
        {
            string response = await ShowPasswordDialog(ownerWindow, "Escribe tu contraseña.", "Comprobar permiso");
            // Checks the password against the logged-in user's name, so Login.CurrentUser must be
            // set.
            return await Login.VerifyPassword(Login.CurrentUser.Username, response);
        }

        /// <summary>
        /// Muestra un dialogo que ingresa una contraseña. Regresa la contraseña como string, o null si se canceló. Solamente se debe usar
        /// pero un dialogo de verificación y no para proceder la operación del admin.
        /// <b>Ejemplo:</b>
        /// <code>
        /// string password = await MyInputDialog.ShowPasswordDialog(ownerWindow);
        /// Console.WriteLine("Input: " + password);
        /// </code>
        /// </summary>
        /// <param name="ownerWindow"></param>
        /// <param name="mensaje"></param>
        /// <param name="titulo"></param>
        public static async Task<string> ShowPasswordDialog(Window ownerWindow, string mensaje = null, string titulo = null)
        {
            MyInputDialog dialog = new(typeof(string), true) { Owner = ownerWindow, Title = titulo ?? "Confirmar contraseña", MessageText = mensaje == null ? "Ingresa tu contraseña.\nESC para cancelar." : mensaje + "\nESC para cancelar" };
            var res = await dialog.ShowAsync();
            // Value holds the PasswordBox text here because the dialog was built as a string
            // password dialog.
            return res == ContentDialogResult.Primary ? dialog.Value.ToString() : null;
        }

        /// <summary>
        /// Muestra un dialogo que se usa para capturar la cantidad total pagada de un monto dado. Si el monto pagado es insuficiente, muestra
        /// un dialogo para indicar que cantidad es incorrecta. Regresa la cantidad total pagada de tipo <see cref="decimal"/>
        /// <b>Ejemplo:</b>
        /// <code>
        /// decimal totalApagar = 1200;
        /// decimal? pagado = await MyInputDialog.ShowPagoDialog(totalApagar);
        /// Console.WriteLine("Pagado: " + pagado);
        /// </code>
        /// </summary>
        /// <param name="total"></param>
        /// <param name="mensaje"></param>
        /// <param name="titulo"></param>
        public static async Task<decimal?> ShowPagoDialog(decimal total, string mensaje = null, string titulo = null)
        {
            decimal? pagado = null;
            do
            {
                MyInputDialog pago = new(typeof(decimal), false) { Owner = App.Current.CurrentActiveWindow, Title = titulo ?? "Capturar pago", MessageText = mensaje == null ? $"Total a pagar: {total:C}\nIngresa la cantidad pagada.\nESC para cancelar." : mensaje + "\nESC para cancelar" };
                var r = await pago.ShowAsync();
                if (r == ContentDialogResult.Primary)
                {
                    // Safe to cast because the primary button only closes the dialog after the
                    // decimal parsed and was zero or more.
                    pagado = (decimal)pago.Value;
                    // A short payment asks whether to retry. For example, with a total of 1200,
                    // typing 1000 shows the prompt, and answering No returns null instead of the
                    // partial amount.
                    if (pagado < total)
                        if (MessageBox.Show("La cantidad ingresada es menor que el total.\n¿Reintentar?", "Error", MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.No)
                            return null;
                }
                else return null;
            } while (pagado < total);
            return pagado;
        }

        /// <summary>
        /// Muestra un dialogo que captura una cantidad (usualmente el rango del stock de algún artículo que se va a agregar a una venta/compra).
        /// Valida el input, y regresa un <see cref="int"/>
        /// que se puede anular, donde <b>null</b> es una cancelación del dialogo, o un entero indicando la cantidad ingresada. Este método
        /// no comprueba que el valor esté dentro del rango.
        /// <b>Ejemplo:</b>
        /// <code>
        /// int? cant = await MyInputDialog.ShowCantidadDialog(ownerWindow);
        /// Console.WriteLine("Cantidad: " + cant);
        /// </code>
        /// <b>Output:</b>
        /// <code>
        /// Cantidad: 24
        /// </code>
        /// </summary>
        /// <param name="ownerWindow"></param>
        /// <param name="mensaje"></param>
        /// <param name="titulo"></param>
        public static async Task<int?> ShowCantidadDialog(Window ownerWindow, string mensaje = null, string titulo = null)
        {
            MyInputDialog dialog = new(typeof(int)) { Owner = ownerWindow, Title = titulo ?? "Capturar cantidad", MessageText = mensaje == null ? "Ingresa una cantidad.\nESC para cancelar." : mensaje + "\nESC para cancelar" };
            var res = await dialog.ShowAsync();
            // Safe to cast because Value is only set after int.TryParse succeeded with a
            // non-negative result. Any other result returns null.
            return res == ContentDialogResult.Primary ? (int)dialog.Value : null;
        }

        /// <summary>
        /// Muestra un dialogo que captura el input del usuario y lo regresa como un <see cref="string"/>
        /// <b>Ejemplo:</b>
        /// <code>
        /// string nombre = await MyInputDialog.ShowInputDialog();
        /// Console.WriteLine("Ingresado: " + nombre);
        /// </code>
        /// </summary>
        /// <param name="mensaje"></param>
        /// <param name="titulo"></param>
        /// <param name="currentValue"></param>
        public static async Task<string> ShowInputDialog(string mensaje = null, string titulo = null, string currentValue = null)
        {
            string title = titulo ?? "Ingresa el valor";
            string message = mensaje ?? string.Empty;
            MyInputDialog dialog = new(typeof(string)) { Owner = App.Current.CurrentActiveWindow, Title = title, MessageText = message + "\nESC para cancelar", StringInput = currentValue };
            var res = await dialog.ShowAsync();
            return res == ContentDialogResult.Primary ? (string)dialog.Value : null;
        }

        private readonly Type _expectedType;
        private readonly bool _textIsPassword;
        public string MessageText { get; set; }
        public string StringInput { get; set; }
        public object Value { get; private set; }
        /// <summary>
        /// Picks whichever box is visible, so focus goes to the control the user types in.
        /// </summary>
        private Control InputBox { get => _textIsPassword ? PasswordBoxInput : TextBoxInput; }

        /// <summary>
        /// Initializes a new <see cref="MyInputDialog"/>, el cual, de tipo <see cref="string"/>
        /// que captura texto.
        /// </summary>
        public MyInputDialog()
        {
            InitializeComponent();
            // The bindings for MessageText and StringInput resolve against this dialog.
            DataContext = this;
            // This default is overwritten by the parameterized constructor, which chains to this
            // one first.
            _expectedType = typeof(string);
        }

        /// <summary>
        /// Initializes a new <see cref="MyInputDialog"/> con las propiedades señaladas. <b>Si no se especifica
        /// <paramref name="expectedType"/>, será de tipo <see cref="string"/> como texto.</b>
        /// </summary>
        /// <param name="expectedType">El tipo esperado de <see cref="Value"/>. Por defecto <see cref="string"/></param>
        /// <param name="textIsPassword">Si es true, los caracteres serán mostrados como contraseña</param>
        public MyInputDialog(Type expectedType, bool textIsPassword = false) : this()
        {
            _expectedType = expectedType;
            _textIsPassword = textIsPassword;
            // Both boxes share one Grid cell, so exactly one must be visible at a time.
            if (_textIsPassword)
            {
                PasswordBoxInput.Visibility = Visibility.Visible;
                // Hidden rather than Collapsed keeps the cell sized the same in either mode.
                TextBoxInput.Visibility = Visibility.Hidden;
                return;
            }
            TextBoxInput.Visibility = Visibility.Visible;
            PasswordBoxInput.Visibility = Visibility.Hidden;
        }

        private void ContentDialog_PrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs e)
        {
            // Number types always read the visible TextBox, because the password mode is only used
            // together with string.
            var text = TextBoxInput.Text;
            if (_expectedType == typeof(decimal))
            {
                // Zero is accepted and negative amounts are rejected.
                if (decimal.TryParse(text, out decimal result) && result >= 0)
                {
                    Value = result;
                }
                else
                {
                    // Marking the binding invalid shows the validation error on the TextBox
                    // itself.
                    var be = TextBoxInput.GetBindingExpression(TextBox.TextProperty);
                    ValidationError error = new(new DecimalValidator(), be) { ErrorContent = "El valor ingresado no es correcto." };
                    Validation.MarkInvalid(be, error);
                    // Cancelling the click keeps the dialog open so the user can correct the value
                    // without losing it.
                    e.Cancel = true;
                }
            }
            else if (_expectedType == typeof(int))
            {
                // Text outside the int range fails TryParse and is reported as invalid, the same
                // as non-numeric text.
                if (int.TryParse(text, out int result) && result >= 0)
                {
                    Value = result;
                }
                else
                {
                    var be = TextBoxInput.GetBindingExpression(TextBox.TextProperty);
                    ValidationError error = new(new IntegerValidator(), be) { ErrorContent = "El valor ingresado no es correcto." };
                    Validation.MarkInvalid(be, error);
                    e.Cancel = true;
                }
            }
            else if (_expectedType == typeof(string))
            {
                // Any other expected type leaves Value null even when Accept is pressed.
                Value = _textIsPassword ? PasswordBoxInput.Password : TextBoxInput.Text;
            }
        }

        private void SimpleStackPanel_Loaded(object sender, RoutedEventArgs e)
        {
            InputBox.Focus();
            // With a prefilled value, the caret moves to the end instead of selecting the existing
            // text.
            if (StringInput?.Length > 0)
                TextBoxInput.Select(TextBoxInput.Text.Length, 0);
        }
    }
}
