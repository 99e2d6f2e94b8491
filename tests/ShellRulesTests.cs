using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using POSCelulares_WPF.Internal;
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
            var usuario = new Usuario
            {
                Roles = new List<RolUsuario> { RolUsuario.Parse($"TallerUser:{(int)granted}") }
            };

            foreach (var flag in VerVentanaFlags)
                Assert.Equal(flag == granted, usuario.HasPermission(flag));
        }
    }

    // The automatic reports are scheduled for a time of today: a time already past never runs.
    [Fact]
    public async Task TimedAction_RunsAtALaterTimeTodayButNotAtAPastOne()
    {
        var ranPast = 0;
        var ranSoon = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        using var past = new TimedAction(DateTime.Now.TimeOfDay - TimeSpan.FromMinutes(1), () =>
        {
            Interlocked.Increment(ref ranPast);
            return Task.CompletedTask;
        });
        using var soon = new TimedAction(DateTime.Now.TimeOfDay + TimeSpan.FromMilliseconds(200), () =>
        {
            ranSoon.TrySetResult(true);
            return Task.CompletedTask;
        });

        Assert.Same(ranSoon.Task, await Task.WhenAny(ranSoon.Task, Task.Delay(5000)));
        await Task.Delay(300);
        Assert.Equal(0, ranPast);
    }
}
