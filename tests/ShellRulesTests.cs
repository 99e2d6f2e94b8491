/*
 * Checks that a role string of the form "TallerUser:<flag number>" grants exactly the screen flag
 * it names.
 */
using System.Collections.Generic;
using POSCelulares_WPF.Models;
using Xunit;

namespace POSCelulares.Tests;

public class ShellRulesTests
{
    private static readonly RolePermission[] VerVentanaFlags =
    {
        RolePermission.Ver_Ventana_Corte,
        RolePermission.Ver_Ventana_Bitacora,
        RolePermission.Ver_Ventana_Inventario,
        RolePermission.Ver_Ventana_Pendientes,
        RolePermission.Ver_Ventana_Clientes,
        RolePermission.Ver_Ventana_Reportes,
    };

    // The main window shows each gated screen only when the user's role string grants its flag.
    [Fact]
    public void RoleString_GrantsItsScreenAndNoOther()
    {
        foreach (var granted in VerVentanaFlags)
        {
            // Only one flag is granted per pass, so a flag whose value overlapped another's would
            // fail the inner check.
            var usuario = new Usuario
            {
                Roles = new List<RolUsuario> { RolUsuario.Parse($"TallerUser:{(int)granted}") }
            };

            foreach (var flag in VerVentanaFlags)
                Assert.Equal(flag == granted, usuario.HasPermission(flag));
        }
    }
}
