/*
 * Holds a user's settings as strings, each flagged local or not. Load reads the SQLite
 * UserSettings rows for UsuarioId as local entries, then overlays Login.CurrentUserSettings as
 * non-local ones, so a server key replaces a local key of the same name. Save writes local entries
 * to SQLite, then copies values back into Login.CurrentUserSettings and uploads them through the
 * API.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;

namespace POSCelulares_WPF.Internal
{
    public class UserSettings
    {
        public UserSettings() {
            KeyValues = new Dictionary<string, ConfigValue<string>>();
        }

        public static UserSettings GetDefaultUserSettings()
        {
            return new UserSettings();
        }
        public static UserSettings GetDefaultUserSettings(string usuarioId)
        {
            var defaultUserSettings = GetDefaultUserSettings();
            defaultUserSettings.UsuarioId = usuarioId;
            return defaultUserSettings;
        }

        public UserSettings(string usuarioId) : this()
        {
            UsuarioId = usuarioId;
        }

        public string? UsuarioId { get; set; }

        public Dictionary<string, ConfigValue<string>> KeyValues { get; }

        public void Load()
        {
            LoadUserSettingsFromDb();
            LoadUserSettingsFromCurrentUser();
        }

        private void LoadUserSettingsFromDb()
        {
            using var transaction = new SQLiteHelper.Transaction
            {
                Command = { CommandText = @"SELECT * FROM UserSettings WHERE UsuarioId = @UsuarioId" }
            };
            transaction.Command.Parameters.AddWithValue("@UsuarioId", UsuarioId ?? string.Empty);

            using var reader = transaction.GetReader();
            if (reader.HasRows)
            {
                while (reader.Read())
                {
                    var key = Convert.ToString(reader["Clave"])!;
                    // Convert.ToString turns a NULL Valor into an empty string, so a saved null
                    // comes back as "" rather than null.
                    var val = Convert.ToString(reader["Valor"])!;
                    WriteNew(key, val, true);
                }
            }
            else
                LoadDefaultSettings();
        }

        private void LoadDefaultSettings()
        {
            foreach (var keyPair in GetDefaultUserSettings().KeyValues)
                Write(keyPair.Key, keyPair.Value.Value);
        }

        private void LoadUserSettingsFromCurrentUser()
        {
            foreach (var usuarioKeyValue in Login.CurrentUserSettings)
                WriteNew(usuarioKeyValue.Key, usuarioKeyValue.Value, false);
        }

        public string? ReadString(string key)
        {
            // Throws KeyNotFoundException for a key that was not loaded.
            return KeyValues[key].Value;
        }

        public void Write(string key, string? value)
        {
            // Only the value changes; the entry keeps its local flag.
            KeyValues[key].Value = value;
        }

        public void WriteNew(string key, string? value, bool isLocal)
        {
            KeyValues[key] = new ConfigValue<string>(value, isLocal);
        }

        public async Task Save()
        {
            SaveLocalConfig();
            await SaveNotLocalConfig();
        }

        private void SaveLocalConfig()
        {
            using var transaction = new SQLiteHelper.Transaction();
            foreach (var keyValue in KeyValues.Where(x => x.Value.IsLocal))
            {
                transaction.Command.CommandText =
                    @"INSERT OR REPLACE INTO UserSettings(Clave, UsuarioId, Valor) VALUES(@Clave, @UsuarioId, @Valor)";
                transaction.Command.Parameters.AddWithValue("@Clave", keyValue.Key);
                // Saved under the same empty-string id that the load queries when UsuarioId is null.
                transaction.Command.Parameters.AddWithValue("@UsuarioId", UsuarioId ?? string.Empty);
                transaction.Command.Parameters.AddWithValue("@Valor", keyValue.Value.Value ?? (object)DBNull.Value);
                transaction.Execute();
                // The same command is reused on each pass, so it is reset after executing and
                // before the next key's parameters are added.
                transaction.ResetCommand();
            }
        }
        private async Task SaveNotLocalConfig()
        {
            // Walks by index because the body assigns into Login.CurrentUserSettings. Every one of
            // its keys must exist in KeyValues, which holds after Load has added them all.
            for (var i = 0; i < Login.CurrentUserSettings.Keys.Count; i++)
            {
                var keyName = Login.CurrentUserSettings.ElementAt(i).Key;
                Login.CurrentUserSettings[keyName] = ReadString(keyName);
            }
            await App.PriveNiaApi.Usuarios.UpdateSettings(Login.CurrentUserSettings);
        }

        public void Reload()
        {
            // Clearing first drops entries that neither source still provides, before both reads
            // run again.
            KeyValues.Clear();
            Load();
        }

        public Dictionary<string, string?> Dump()
        {
            var dumpDic = new Dictionary<string, string?>(KeyValues.Count);
            foreach (var keyPair in KeyValues)
                dumpDic.Add(keyPair.Key, keyPair.Value.Value);
            return dumpDic;
        }
    }
}
