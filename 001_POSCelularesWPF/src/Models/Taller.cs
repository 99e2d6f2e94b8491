/*
 * Holds a workshop's profile: contact data, opening hours, address, license details, users,
 * technicians and a settings map. It also defines the two license types, whose ToString returns
 * their Nombre.
 */
using POSCelulares_WPF.Internal;
using System;
using System.Collections.Generic;

namespace POSCelulares_WPF.Models
{
	public class Taller
	{
		public long Id { get; set; }

		public byte[] Logo { get; set; }

		public string Nombre { get; set; }

		public TimeSpan HorarioApertura { get; set; }

		public TimeSpan HorarioCierre { get; set; }

		public string Email { get; set; }

		public string Email2 { get; set; }

		public string Telefono { get; set; }

		public string Telefono2 { get; set; }

		public Direccion Direccion { get; set; }

		public string CicloFacturacion { get; set; }

		public NivelLicencia NivelLicencia { get; set; }

		public TipoLicencia TipoLicencia { get; set; }

		public DateTime FechaExpiracion { get; set; }

		public IList<Usuario> Usuarios { get; set; }

		public IList<Tecnico> Tecnicos { get; set; }

		/// <summary>
		/// Settings starts as an empty dictionary, so lookups need no null check unless the
		/// property is replaced.
		/// </summary>
		public Dictionary<string, string> Settings { get; set; } = new Dictionary<string, string>();

		/// <summary>
		/// The interpolation calls TipoLicencia.ToString, so a type named "Pro" with cycle
		/// "Mensual" gives "Pro (Mensual)".
		/// </summary>
		public string NombreLicencia => $"{TipoLicencia} ({CicloFacturacion})";

		/// <summary>
		/// Requires TipoLicencia to be set; type ids of 100 and up count as generic.
		/// </summary>
		public bool IsLicenciaGenerica => TipoLicencia.Id >= 100;
	}

	public class TipoLicencia
	{
		public short Id { get; set; }

		public string Nombre { get; set; }

		public override string ToString() => Nombre;
	}

	public class NivelLicencia
	{
		public short Id { get; set; }

		public string Nombre { get; set; }

		public override string ToString() => Nombre;
	}
}
