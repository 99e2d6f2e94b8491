/*
 * Keeps the workshop's settings in memory, each flagged as local or not. Load first reads the
 * SQLite Settings rows for the current TallerId as local entries. It then overlays the logo and
 * the server's TallerInfo.Settings as non-local entries, so a key present in both sources ends up
 * with the server value. Reads and writes need the key to exist already. Save writes local entries
 * to SQLite, then copies values into TallerInfo.Settings and uploads them through the API.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using POSCelulares_WPF.API.DTO;
using POSCelulares_WPF.Models;

namespace POSCelulares_WPF.Internal
{
    public class TallerSettings
    {
        /// <summary>
        /// PrinterEtiquetas and FormatoEtiquetas are stored under keys ending in Barcode.
        /// </summary>
        public const string LogoTaller = "LogoTaller";
        public const string PrinterNotasBitacora = "PrinterNotasBitacora";
        public const string PrinterEtiquetasBitacora = "PrinterEtiquetasBitacora";
        public const string PrinterTicketsVenta = "PrinterTicketsVenta";
        public const string PrinterEtiquetas = "PrinterBarcode";
        public const string PrinterCupones = "PrinterCupones";
        public const string FormatoNotasBitacora = "FormatoNotasBitacora";
        public const string FormatoEtiquetasBitacora = "FormatoEtiquetasBitacora";
        public const string FormatoTicketsVenta = "FormatoTicketsVenta";
        public const string FormatoEtiquetas = "FormatoBarcode";
        public const string FormatoCupones = "FormatoCupones";

        /// <summary>
        /// Holds every loaded setting by key. The IsLocal flag of each entry decides whether Save
        /// writes it to SQLite or sends it to the server.
        /// </summary>
        private readonly Dictionary<string, ConfigValue<object>> _keyPairValues;

        public TallerSettings()
        {
            _keyPairValues = new Dictionary<string, ConfigValue<object>>();
        }

        public void Load()
        {
            LoadSettingsFromDb();
            LoadSettingsFromTallerInfo();
        }
        private void LoadSettingsFromDb()
        {
            // The default-settings command runs before the SELECT, on every Load and Reload.
            CreateDefaultTallerSettings();

            using var transaction = new SQLiteHelper.Transaction
            {
                Command = { CommandText = @"SELECT Clave, Valor FROM Settings WHERE TallerId = @TallerId" }
            };
            transaction.Command.Parameters.AddWithValue("@TallerId", App.Current.TallerInfo.Id);
            var reader = transaction.GetReader();
            if (reader.HasRows)
            {
                while (reader.Read())
                {
                    var key = Convert.ToString(reader["Clave"])!;
                    var val = reader["Valor"];
                    // A database NULL becomes a null value, and isLocal true marks the row to be
                    // written back by SaveLocalConfig.
                    WriteNew(key, val is DBNull ? null : val, true);
                }
            }
            reader.Close();
        }

        private void CreateDefaultTallerSettings()
        {
            using var transaction = new SQLiteHelper.Transaction
            {
                Command = { CommandText = SQLiteHelper.GetDefaultTallerSettingsSqlCmd() }
            };
            transaction.Execute();
        }

        private void LoadSettingsFromTallerInfo()
        {
            // The logo is a non-local entry, so SaveLocalConfig skips it, and it reaches the
            // server only if TallerInfo.Settings also holds this key.
            WriteNew(LogoTaller, App.Current.TallerInfo.Logo);

            foreach (var settingPair in App.Current.TallerInfo.Settings)
            {
                var val = (object)settingPair.Value;
                // The coupon list arrives as a JSON string but is kept as a List<Cupon>, so it
                // must be read with ReadAs<List<Cupon>>, since the cast in ReadBlob or ReadString
                // would throw.
                if (settingPair.Key == "CuponesDisponibles")
                {
                    var listCoupons = JsonConvert.DeserializeObject<List<CuponDTO>>(settingPair.Value ?? string.Empty);
                    var cupones = listCoupons == null ? new List<Cupon>() : App.Mapper.Map<List<Cupon>>(listCoupons);
                    // When the JSON is null, empty or an empty array, three placeholder coupons
                    // numbered 1, 2 and 3 are created.
                    if (cupones.Count == 0)
                    {
                        for (var i = 0; i < 3; i++)
                        {
                            cupones.Add(new Cupon(i+1));
                        }
                    }
                    foreach (var cupon in cupones)
                    {
                        cupon.RetrieveImage();
                    }
                    val = cupones;
                }
                WriteNew(settingPair.Key, val);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown key and InvalidCastException if the stored
        /// object is not a T; a null value returns null.
        /// </summary>
        public T? ReadAs<T>(string key) where T : class
        {
            var val = _keyPairValues[key];
            return val.Value == null ? default : (T)val.Value;
        }

        /// <summary>
        /// "1" gives true, any other text, including "true", gives false, and null stays null.
        /// Write(bool?) stores the matching "1" or "0".
        /// </summary>
        public bool? ReadBoolean(string key)
        {
            var val = ReadString(key);
            return val == null ? null : val == "1";
        }

        public string? ReadString(string key)
        {
            var val = ReadBlob(key);
            return val != null ? Encoding.UTF8.GetString(val, 0, val.Length) : null;
        }

        /// <summary>
        /// A string value comes back as its UTF-8 bytes and a byte array as is. Any other type
        /// throws on the cast, so this path, and ReadString built on it, suits only string and blob
        /// settings.
        /// </summary>
        public byte[]? ReadBlob(string key)
        {
            var val = _keyPairValues[key];
            return val.Value == null 
                ? default 
                : val.Value is not string str 
                    ? (byte[])val.Value 
                    : Encoding.UTF8.GetBytes(str);
        }

        /// <summary>
        /// Example: an int 5 gives "5", a bool true gives "True", and the bytes 1, 2, 3 give
        /// "AQID".
        /// </summary>
        public string? ReadAsSerialized(string key)
        {
            return SerializeValue(_keyPairValues[key].Value);
        }

        /// <summary>
        /// Byte arrays, such as the logo, are sent as Base64. Strings, ints, bools and null go
        /// through ToString. Everything else, such as the coupon list, is stored as JSON.
        /// </summary>
        private static string? SerializeValue(object? value)
        {
            if (value is byte[] bytes)
                return Convert.ToBase64String(bytes);
            if (value is int or bool or string or null)
                return value?.ToString();
            else
                return JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// Only Value is replaced, so the entry keeps its local flag. The key must already exist or
        /// the indexer throws KeyNotFoundException.
        /// </summary>
        public void Write(string key, object value)
        {
            _keyPairValues[key].Value = value;
        }

        public void Write(string key, string? value)
        {
            Write(key, (object?)value);
        }
        public void Write(string key, byte[]? value)
        {
            Write(key, (object?)value);
        }

        public void Write(string key, bool? value)
        {
            var val = !value.HasValue ? null : value.Value ? "1" : "0";
            Write(key, val);
        }

        /// <summary>
        /// Adds or fully replaces the entry, including its local flag; non-local is the default.
        /// </summary>
        public void WriteNew(string key, object? value, bool isLocal = false)
        {
            _keyPairValues[key] = new ConfigValue<object>(value, isLocal);
        }

        /// <summary>
        /// Local settings are saved first. A SQLite failure is rolled back and rethrown by
        /// SaveLocalConfig, so the upload does not run and the caller sees the failure.
        /// </summary>
        public async Task Save()
        {
            SaveLocalConfig();
            await SaveNotLocalConfig();
        }

        private void SaveLocalConfig()
        {
            using var transaction = SQLiteHelper.BeginTransaction();
            try
            {
                foreach (var keyValue in _keyPairValues.Where(x => x.Value.IsLocal))
                {
                    // Each row gets its own command bound to the same transaction, so parameters
                    // never carry over between keys.
                    var cmd = transaction.Connection!.CreateCommand();
                    cmd.Transaction = transaction;
                    cmd.CommandText = @"INSERT OR REPLACE INTO Settings (Clave, TallerId, Valor) VALUES(@Clave, @TallerId, @Valor)";
                    cmd.Parameters.AddWithValue("@Clave", keyValue.Key);
                    cmd.Parameters.AddWithValue("@TallerId", App.Current.TallerInfo.Id);
                    cmd.Parameters.AddWithValue("@Valor", keyValue.Value.Value ?? DBNull.Value);
                    cmd.ExecuteNonQuery();
                }

                transaction.Commit();
            }
            catch (SqliteException)
            {
                transaction.Rollback();
                throw;
            }
        }
        private async Task SaveNotLocalConfig()
        {
            // Indexes with ElementAt rather than foreach because the body assigns into the same
            // dictionary it walks. Only keys already in TallerInfo.Settings are sent, so
            // local-only keys never reach the server.
            for (var i = 0; i < App.Current.TallerInfo.Settings.Keys.Count(); i++)
            {
                var keyName = App.Current.TallerInfo.Settings.ElementAt(i).Key;
                if (keyName == "CuponesDisponibles")
                {
                    // Each coupon image is uploaded, awaited in order, before the list is mapped
                    // to DTOs and serialized as JSON.
                    var cupones = ReadAs<List<Cupon>>(keyName);
                    foreach (Cupon cupon in cupones!)
                    {
                        await cupon.UploadImageFile();
                    }
                    App.Current.TallerInfo.Settings[keyName] = SerializeValue(App.Mapper.Map<List<CuponDTO>>(cupones));
                }
                else
                    App.Current.TallerInfo.Settings[keyName] = ReadAsSerialized(keyName);
            }
            await App.PriveNiaApi.Talleres.UpdateSettings(App.Current.TallerInfo.Settings);
        }

        public void Reload()
        {
            // Clearing first drops keys that neither source provides any more. Load then reruns
            // the default-settings command and both reads.
            _keyPairValues.Clear();
            Load();
        }

        public Dictionary<string, string?> Dump()
        {
            // Every entry, local or not, uses the same serialization as the upload path, so
            // coupons appear as JSON and blobs as Base64.
            var dumpDic = new Dictionary<string, string?>(_keyPairValues.Count);
            foreach (var keyPair in _keyPairValues)
                dumpDic.Add(keyPair.Key, SerializeValue(keyPair.Value.Value));
            return dumpDic;
        }
    }
}
