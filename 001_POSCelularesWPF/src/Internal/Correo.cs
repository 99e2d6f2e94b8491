using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using POSCelulares_WPF.API;
using POSCelulares_WPF.API.DTO;

namespace POSCelulares_WPF.Internal
{
    /// <summary>
    /// A mail sent by the API (POST /v1/emails). It goes to the recipients added and, when Destino
    /// is set, to the maker's mailbox for that kind of feedback.
    /// </summary>
    public class Correo
    {
        public enum Tipo
        {
            Errores,
            Sugerencias
        }

        private const string CorreoErrores = "errores@alrolia.example";
        private const string CorreoSugerencias = "sugerencias@alrolia.example";

        private readonly List<string> _recipients = new List<string>();

        /// <summary>
        /// Null for a mail that goes only to the recipients added.
        /// </summary>
        public Tipo? Destino { get; set; }

        public string Subject { get; set; }

        public bool IsBodyHtml { get; set; }

        /// <summary>
        /// Throws ArgumentException for a null or empty address and FormatException for a
        /// malformed one.
        /// </summary>
        public void AddRecipient(string address)
        {
            _recipients.Add(new MailAddress(address).Address);
        }

        public Task EnviarAsync(string body)
        {
            return EnviarAsync(body, new List<string>());
        }

        /// <summary>
        /// Each attachment is read whole from its path. With no recipient and no Destino it throws
        /// ArgumentException, and it throws ApiException when the API refuses the mail.
        /// </summary>
        public async Task EnviarAsync(string body, List<string> attachmentPaths)
        {
            var to = new List<string>(_recipients);
            if (Destino.HasValue)
            {
                to.Add(Destino == Tipo.Errores ? CorreoErrores : CorreoSugerencias);
            }
            if (to.Count == 0)
            {
                throw new ArgumentException("El correo no tiene destinatarios.");
            }

            var email = new EmailDTO
            {
                To = to,
                // A feedback mail without a subject is titled by its kind.
                Subject = Subject ?? Destino?.ToString(),
                Message = body,
                IsHtml = IsBodyHtml,
                Attachments = attachmentPaths
                    .Select(path => new BinaryFileDTO { FileName = Path.GetFileName(path), RawData = File.ReadAllBytes(path) })
                    .ToList()
            };

            var result = await App.PriveNiaApi.Emails.SendAsync(email).ConfigureAwait(false);
            if (result.IsFailure)
            {
                throw new ApiException(result.Error.ToString());
            }
            result.Value.Dispose();
        }
    }
}
