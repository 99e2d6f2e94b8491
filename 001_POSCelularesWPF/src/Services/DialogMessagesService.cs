/*
 * Implements IDialogMessagesService by mixing several dialog styles. Blocking system message boxes
 * and an Ookii task dialog handle plain information and errors. Awaitable MessageDialog content
 * dialogs handle success, info, warnings and questions. App-specific dialogs collect text,
 * payment, quantity, admin password and client charging. Several methods parent their dialog on
 * App.Current.CurrentActiveWindow, and the warning and question results are mapped to a nullable
 * bool.
 */
using ModernWpf.Controls;
using Ookii.Dialogs.Wpf;
using POSCelulares_WPF.ContentDialogs;
using POSCelulares_WPF.Dialogs;
using System;
using System.Security.Policy;
using System.Threading.Tasks;
using MivoRio.Persistence.Common.Enums.dbo;
using MessageDialog = POSCelulares_WPF.ContentDialogs.MessageDialog;

namespace POSCelulares_WPF.Services;

public class DialogMessagesService : IDialogMessagesService
{
    /// <summary>
    /// Returns the dialog's own result and copies StringInput into input after it closes, so a
    /// cancelled dialog still hands back whatever text the dialog holds.
    /// </summary>
    public bool? ShowInputDialog(string title, string message, out string input, string okButtonText = null,
        string cancelButtonText = null)
    {
        var dialog = new InputDialog(App.Current.CurrentActiveWindow)
        {
            OkButtonText = okButtonText,
            CancelButtonText = cancelButtonText
        };

        var result = dialog.ShowDialog(title, message);
        input = dialog.StringInput;

        return result;
    }

    /// <summary>
    /// Creates a fresh MessageDialog per call, and the returned task finishes only when ShowSuccess
    /// does.
    /// </summary>
    public async Task ShowSuccessDialog(string title, string message)
    {
        var messageDialog = new MessageDialog();
        await messageDialog.ShowSuccess(title, message);
    }

    /// <summary>
    /// Blocks the calling thread until the user closes the box, unlike the awaitable
    /// ShowInformationDialog.
    /// </summary>
    public void ShowInformation(string message)
    {
        System.Windows.MessageBox.Show(message, "Información", System.Windows.MessageBoxButton.OK,
            System.Windows.MessageBoxImage.Information);
    }

    public async Task ShowInformationDialog(string title, string message)
    {
        var messageDialog = new MessageDialog();
        await messageDialog.ShowInfo(title, message);
    }

    public void ShowError(string message)
    {
        System.Windows.MessageBox.Show(message, "Error", System.Windows.MessageBoxButton.OK,
            System.Windows.MessageBoxImage.Error);
    }

    /// <summary>
    /// Synchronous despite returning Task. ShowDialog blocks until the dialog is closed, then a
    /// completed task is returned, and the using declaration disposes the TaskDialog when the
    /// method exits.
    /// </summary>
    public Task ShowErrorDialog(string title, string message)
    {
        using var taskDialog = new TaskDialog
        {
            WindowTitle = "Error",
            MainInstruction = title,
            Content = message,
            MainIcon = TaskDialogIcon.Error
        };
        // A single standard Ok button is the only way offered to close the dialog.
        var okButton = new TaskDialogButton(ButtonType.Ok);
        taskDialog.Buttons.Add(okButton);

        taskDialog.ShowDialog(App.Current.CurrentActiveWindow);

        return Task.CompletedTask;
    }

    public async Task<bool?> ShowWarningDialog(string title, string message, string primaryButtonText = null,
        string secondaryButtonText = null, string closeButtonText = null)
    {
        var dialog = new MessageDialog();
        var dialogResult = await dialog.ShowWarning(title, message, primaryButtonText, secondaryButtonText,
            closeButtonText);

        // Primary maps to true, Secondary to false, and None or any other result to null, so
        // callers can tell a dismissal apart from the secondary choice.
        switch (dialogResult)
        {
            case ContentDialogResult.None:
                return null;

            case ContentDialogResult.Primary:
                return true;

            case ContentDialogResult.Secondary:
                return false;

            default:
                return null;
        }
    }

    public async Task<bool?> ShowQuestionDialog(string title, string message, string primaryButtonText = null,
        string secondaryButtonText = null, string closeButtonText = null)
    {
        var dialog = new MessageDialog();
        var dialogResult = await dialog.ShowQuestion(title, message, primaryButtonText, secondaryButtonText,
            closeButtonText);

        // Same mapping as ShowWarningDialog: Primary gives true, Secondary gives false, and
        // anything else gives null.
        switch (dialogResult)
        {
            case ContentDialogResult.None:
                return null;

            case ContentDialogResult.Primary:
                return true;

            case ContentDialogResult.Secondary:
                return false;

            default:
                return null;
        }
    }

    public async Task<decimal?> ShowPaymentDialog(decimal total, string mensaje = null, string titulo = null)
    {
        var wnd = App.Current.CurrentActiveWindow;
        return await MyInputDialog.ShowPagoDialog(total, mensaje, titulo);
    }

    /// <summary>
    /// The argument order is swapped for the wrapped call, which takes ownerWindow first and the
    /// ignore flag second.
    /// </summary>
    public async Task<bool> ShowAdminPasswordVerificationDialog(bool ignoreAdminIsCurrentUser,
        System.Windows.Window ownerWindow)
    {
        return await MyInputDialog.VerifyAdminPasswordDialog(ownerWindow, ignoreAdminIsCurrentUser);
    }

    /// <summary>
    /// Resolves the active window at call time and forwards to the explicit-owner overload, so both
    /// overloads share one path to VerifyAdminPasswordDialog.
    /// </summary>
    public async Task<bool> ShowAdminPasswordVerificationDialog(bool ignoreAdminIsCurrentUser)
    {
        var wnd = App.Current.CurrentActiveWindow;

        return await ShowAdminPasswordVerificationDialog(ignoreAdminIsCurrentUser, wnd);
    }

    /// <summary>
    /// Resolves the active window at call time and forwards to the owner overload, so both
    /// overloads share one path to MyInputDialog.ShowCantidadDialog.
    /// </summary>
    public Task<int?> ShowCantidadDialog(string mensaje = null, string titulo = null)
    {
        var wnd = App.Current.CurrentActiveWindow;
        return ShowCantidadDialog(wnd, mensaje, titulo);
    }


    public async Task<int?> ShowCantidadDialog(System.Windows.Window ownerWindow, string mensaje = null,
        string titulo = null)
    {
        return await MyInputDialog.ShowCantidadDialog(ownerWindow, mensaje, titulo);
    }

    /// <summary>
    /// Opens CobrarVentaClienteDialog with the client and venta.Total. Only a Primary result
    /// returns the chosen ModoPago, and any other close returns null.
    /// </summary>
    public async Task<ModoPago?> ShowVentaClienteDialog(Models.Venta venta, Models.Cliente cliente)
    {
        var dialog = new CobrarVentaClienteDialog(cliente, venta.Total);

        var result = await dialog.ShowAsync();

        if (result != ContentDialogResult.Primary)
            return null;

        // SelectedModoPago is read after the dialog has closed, so it reflects the last choice
        // made in it.
        return dialog.SelectedModoPago;
    }
}
