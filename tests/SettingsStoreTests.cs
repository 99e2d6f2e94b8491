using System;
using System.IO;
using System.Reflection;
using POSCelulares_WPF.Internal;
using Xunit;

namespace POSCelulares.Tests;

// TallerSettings reads App for the shop id, so only the user store is reached here. Its load and
// local save are private (the public Load/Save also touch Login), so they are called by name.
public class SettingsStoreTests
{
    private static void Call(UserSettings settings, string method)
        => typeof(UserSettings).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(settings, null);

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void UserSettings_LocalValuesSurviveInTheSqliteStore(bool conUsuario)
    {
        // The database goes to LocalApplicationData, which an existing XDG_DATA_HOME moves on Linux.
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"))).FullName;
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        SQLiteHelper.OpenConnection();

        // Settings made without a user id are kept under the empty id that the load queries.
        var usuarioId = conUsuario ? Guid.NewGuid().ToString() : null;
        var saved = new UserSettings(usuarioId);
        saved.WriteNew("Tema", "Oscuro", true);
        saved.WriteNew("Impresora", "Caja 1", true);
        saved.WriteNew("Remoto", "no se guarda aquí", false);
        Call(saved, "SaveLocalConfig");
        // Saving again replaces the row of the same key instead of adding a second one.
        saved.Write("Tema", "Claro");
        Call(saved, "SaveLocalConfig");

        var loaded = new UserSettings(usuarioId);
        Call(loaded, "LoadUserSettingsFromDb");

        Assert.Equal(new[] { "Impresora", "Tema" }, new System.Collections.Generic.SortedSet<string>(loaded.KeyValues.Keys));
        Assert.Equal("Claro", loaded.ReadString("Tema"));
        Assert.Equal("Caja 1", loaded.ReadString("Impresora"));
        Assert.True(loaded.KeyValues["Tema"].IsLocal);
        using var rows = new SQLiteHelper.Transaction { Command = { CommandText = "SELECT COUNT(*) FROM UserSettings WHERE UsuarioId = @UsuarioId" } };
        rows.Command.Parameters.AddWithValue("@UsuarioId", usuarioId ?? "");
        Assert.Equal(2L, rows.Command.ExecuteScalar());
    }
}
