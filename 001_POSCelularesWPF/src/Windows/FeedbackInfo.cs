using System;
using System.Linq;
using System.Text;

namespace POSCelulares_WPF.Windows
{
    /// <summary>
    /// What a feedback mail says about where it came from: app version, system, machine, and the
    /// shop and user signed in.
    /// </summary>
    public class FeedbackInfo
    {
        public string AppVersion { get; private set; }

        public string SistemaOperativo { get; private set; }

        public string Equipo { get; private set; }

        public string Taller { get; private set; }

        public string Usuario { get; private set; }

        public object[] InspectionableObjects { get; set; }

        /// <summary>
        /// Before sign-in the shop is empty and the user has no name.
        /// </summary>
        public static FeedbackInfo Gather()
        {
            var taller = App.Current?.TallerInfo;
            var usuario = Login.CurrentUser;
            return new FeedbackInfo
            {
                AppVersion = App.Current?.CurrentVersion.FileVersion,
                SistemaOperativo = $"{Environment.OSVersion.VersionString} ({(Environment.Is64BitOperatingSystem ? "64" : "32")} bits)",
                Equipo = Environment.MachineName,
                Taller = taller == null ? string.Empty : $"{taller.Nombre} ({taller.Id})",
                Usuario = usuario == null ? string.Empty : $"{usuario.Username} ({usuario.Id})"
            };
        }

        /// <summary>
        /// One "name: value" line each, then one line per inspected object with its type.
        /// </summary>
        public override string ToString()
        {
            var text = new StringBuilder()
                .AppendLine($"Versión: {AppVersion}")
                .AppendLine($"Sistema operativo: {SistemaOperativo}")
                .AppendLine($"Equipo: {Equipo}")
                .AppendLine($"Taller: {Taller}")
                .AppendLine($"Usuario: {Usuario}");

            foreach (var obj in InspectionableObjects ?? Enumerable.Empty<object>())
            {
                text.AppendLine($"{obj?.GetType().Name ?? "null"}: {obj}");
            }

            return text.ToString();
        }
    }
}
