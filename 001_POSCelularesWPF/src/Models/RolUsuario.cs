/*
 * A role name with its permission flags; Parse builds one from "name:number" text.
 */
using System;
using MivoRio.Persistence.Common.Enums.dbo;

namespace POSCelulares_WPF.Models
{
	public class RolUsuario
	{
		public string Name { get; set; }

		public RolePermission Permissions { get; set; }

		public RolUsuario()
		{
			Permissions = RolePermission.None;
		}

		public RolUsuario(string name) : this()
		{
			Name = name;
		}
		
		public static RolUsuario Parse(string rolUsuarioStr)
		{
			if (string.IsNullOrEmpty(rolUsuarioStr))
			{
				throw new ArgumentException("Value can not be null or empty", nameof(rolUsuarioStr));
			}
			if (rolUsuarioStr.IndexOf(':') == -1)
			{
				throw new FormatException("':' expected but not found");
			}
			// Empty parts are dropped, so "Admin:7" yields a role Admin with flags 7. "Admin:" and
			// ":7" leave one part, and "a:b:c" leaves three; each of these throws FormatException.
			var args = rolUsuarioStr.Split(new[]{':'}, StringSplitOptions.RemoveEmptyEntries);
			if (args.Length != 2)
			{
				throw new FormatException("expected two strings between ':'");
			}
			var rolUsr = new RolUsuario(args[0])
			{
				Permissions = (RolePermission)int.Parse(args[1])
			};
			return rolUsr;
		}
	}
}
