/*
 * Contract for the application's dialogs: async information, success, error, warning and question
 * messages, payment, quantity and customer-sale prompts, and admin password checks, plus
 * synchronous error, information and input dialogs.
 */
using POSCelulares_WPF.Dialogs;
using POSCelulares_WPF.Models;
using System.Threading.Tasks;
using System.Windows;
using MivoRio.Persistence.Common.Enums.dbo;

namespace POSCelulares_WPF.Services
{
    public interface IDialogMessagesService
    {
        Task ShowInformationDialog(string title, string message);

        Task ShowSuccessDialog(string title, string message);

        Task ShowErrorDialog(string title, string message);

        /// <summary>
        /// The nullable bool leaves room for a third outcome beside true and false; omitted button
        /// texts stay null.
        /// </summary>
        Task<bool?> ShowWarningDialog(string title, string message, string primaryButtonText = null, string secondaryButtonText = null, string closeButtonText = null);

        Task<bool?> ShowQuestionDialog(string title, string message, string primaryButtonText = null, string secondaryButtonText = null, string closeButtonText = null);

        Task<decimal?> ShowPaymentDialog(decimal total, string mensaje = null, string titulo = null);

        Task<int?> ShowCantidadDialog(string mensaje = null, string titulo = null);

        /// <summary>
        /// Overload that lets the caller set the owner Window.
        /// </summary>
        Task<int?> ShowCantidadDialog(Window ownerWindow, string mensaje = null, string titulo = null);

        void ShowError(string message);

        void ShowInformation(string message);

        /// <summary>
        /// Synchronous; the entered text comes back through the out parameter input alongside the
        /// nullable result.
        /// </summary>
        bool? ShowInputDialog(string title, string message, out string input, string okButtonText = null, string cancelButtonText = null);

        Task<ModoPago?> ShowVentaClienteDialog(Venta venta, Cliente cliente);

        Task<bool> ShowAdminPasswordVerificationDialog(bool ignoreAdminIsCurrentUser);

        /// <summary>
        /// Same check as the overload above, with an explicit owner Window.
        /// </summary>
        Task<bool> ShowAdminPasswordVerificationDialog(bool ignoreAdminIsCurrentUser, Window ownerWindow);
    }
}
