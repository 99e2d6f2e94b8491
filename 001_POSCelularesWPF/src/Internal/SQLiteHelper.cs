using System;
using System.IO;
using Microsoft.Data.Sqlite;

namespace POSCelulares_WPF.Internal
{
    /// <summary>
    /// The local settings database, a file under the user's local application data folder. One
    /// connection serves the whole session; it is opened after sign-in, once the shop is known.
    /// </summary>
    public static class SQLiteHelper
    {
        private static SqliteConnection _connection;

        /// <summary>
        /// The primary keys are what let INSERT OR REPLACE overwrite a setting instead of adding a
        /// second row. Valor has TEXT affinity, so numbers are kept as text and blobs as blobs.
        /// </summary>
        private const string SchemaSql = @"
CREATE TABLE IF NOT EXISTS Settings (
    Clave TEXT NOT NULL,
    TallerId INTEGER NOT NULL,
    Valor TEXT,
    PRIMARY KEY (Clave, TallerId)
);
CREATE TABLE IF NOT EXISTS UserSettings (
    Clave TEXT NOT NULL,
    UsuarioId TEXT NOT NULL,
    Valor TEXT,
    PRIMARY KEY (Clave, UsuarioId)
);";

        /// <summary>
        /// Opens the database, creating the file and its tables when they are missing. Later calls
        /// keep the connection already open.
        /// </summary>
        public static void OpenConnection()
        {
            if (_connection != null)
            {
                return;
            }

            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "POScelulares");
            Directory.CreateDirectory(folder);

            var connection = new SqliteConnection(new SqliteConnectionStringBuilder
            {
                DataSource = Path.Combine(folder, "settings.db")
            }.ToString());
            connection.Open();

            // The shop of the session reaches SQL through this function, so the default settings
            // statement carries no value of its own.
            connection.CreateFunction("TallerIdActual", () => App.Current.TallerInfo.Id);

            using (var command = connection.CreateCommand())
            {
                command.CommandText = SchemaSql;
                command.ExecuteNonQuery();
            }

            _connection = connection;
        }

        /// <summary>
        /// Adds, for the current shop, the settings that live only on this machine (printers and
        /// paper formats) with their defaults; a setting already saved is left as it is. Printing
        /// starts on the Windows default printer.
        /// </summary>
        public static string GetDefaultTallerSettingsSqlCmd()
        {
            return @"
INSERT OR IGNORE INTO Settings (Clave, TallerId, Valor)
SELECT Clave, TallerIdActual(), Valor FROM (
    SELECT 'PrinterNotasBitacora' AS Clave, 'Predeterminada de Windows' AS Valor
    UNION ALL SELECT 'PrinterEtiquetasBitacora', 'Predeterminada de Windows'
    UNION ALL SELECT 'PrinterTicketsVenta', 'Predeterminada de Windows'
    UNION ALL SELECT 'PrinterBarcode', 'Predeterminada de Windows'
    UNION ALL SELECT 'PrinterCupones', 'Predeterminada de Windows'
    UNION ALL SELECT 'FormatoNotasBitacora', '80mm'
    UNION ALL SELECT 'FormatoEtiquetasBitacora', '58mm'
    UNION ALL SELECT 'FormatoTicketsVenta', '80mm'
    UNION ALL SELECT 'FormatoBarcode', '58mm'
    UNION ALL SELECT 'FormatoCupones', '80mm'
);";
        }

        /// <summary>
        /// A transaction on the session connection. A command run under it must have it as its
        /// Transaction.
        /// </summary>
        public static SqliteTransaction BeginTransaction()
        {
            return _connection.BeginTransaction();
        }

        /// <summary>
        /// A command that runs inside its own transaction, committed when the wrapper is disposed,
        /// or rolled back there if an Execute failed. The connection takes one transaction at a
        /// time, so wrappers must not overlap.
        /// </summary>
        public sealed class Transaction : IDisposable
        {
            private readonly SqliteTransaction _transaction;
            private bool _failed;

            public Transaction()
            {
                _transaction = BeginTransaction();
                Command = _transaction.Connection!.CreateCommand();
                Command.Transaction = _transaction;
            }

            public SqliteCommand Command { get; }

            public SqliteDataReader GetReader()
            {
                return Command.ExecuteReader();
            }

            public int Execute()
            {
                try
                {
                    return Command.ExecuteNonQuery();
                }
                catch
                {
                    _failed = true;
                    throw;
                }
            }

            /// <summary>
            /// Clears the parameters, so the command can run again with the next row's values.
            /// </summary>
            public void ResetCommand()
            {
                Command.Parameters.Clear();
            }

            public void Dispose()
            {
                try
                {
                    if (!_failed)
                        _transaction.Commit();
                }
                finally
                {
                    // Disposing a transaction that was not committed rolls it back, which frees the
                    // session connection for the next one.
                    Command.Dispose();
                    _transaction.Dispose();
                }
            }
        }
    }
}
