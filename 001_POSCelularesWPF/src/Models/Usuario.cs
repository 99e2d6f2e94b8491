/*
 * A user account: input patterns, role names, a factory for a new default user, permission checks
 * over its roles, lookup through the API, and rollback of edits via IEditableObject. Equality and
 * hashing use only Id.
 */
using POSCelulares_WPF.API;
using POSCelulares_WPF.Internal;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MivoRio.Persistence.Common.Enums.dbo;

namespace POSCelulares_WPF.Models
{
	public class Usuario : BindableBase, IEditableObject
	{
		/// <summary>
		/// The password needs a lowercase letter and a digit and must be 6 to 50 characters long.
		/// The username allows letters, digits and a few punctuation characters, 3 to 50 of them.
		/// </summary>
		public const string PasswordPattern = @"^(?=.*[a-z])(?=.*\d).{6,50}$";
		public const string UsernamePattern = @"^[A-Za-z0-9-\._@+]{3,50}$";

		public const string RolAdmin = "TallerAdmin";
		public const string RolUsuarioSimple = "TallerUser";
		public const string RolTecnico = "TallerTécnico";
		public const string RolGenericoAdmin = "GenericoAdmin";
		public const string RolGenericoUsuarioSimple = "GenericoUser";
        
        private bool _inEdit;
        private Usuario _backupCopy;
        private string _username;
        private string _nombre;

		public static Usuario CreateDefault()
		{
			// A new user is active, gets the default settings, and has exactly one role, the one
			// from GetDefaultRol.
			return new Usuario
			{
				Estatus = Estatus.Activo,
				UserSettings = UserSettings.GetDefaultUserSettings(),
				Roles = new List<RolUsuario>
				{
					new RolUsuario(GetDefaultRol())
				}
			};
		}

		public static string GetDefaultRol()
		{
			// Requires App.Current.TallerInfo to be loaded; a generic license gives the generic
			// user role.
			return App.Current.TallerInfo.IsLicenciaGenerica ? RolGenericoUsuarioSimple : RolUsuarioSimple;
		}

		public string Id { get; set; }

		public string Username
		{
			get => _username;
			set => SetProperty(ref _username, value);
		}

		public string Nombre
		{
			get => _nombre;
			set => SetProperty(ref _nombre, value);
		}

		public string Password { get; set; }

		public UserSettings UserSettings { get; set; }

		public UserToken UserToken { get; set; }

		public List<RolUsuario> Roles { get; set; }

		public Estatus Estatus { get; set; }

		/// <summary>
		/// Requires Roles to be set. Names are compared exactly, so a role named with different
		/// case is not admin.
		/// </summary>
		public bool IsAdmin => Roles.Any(x => x.Name == RolAdmin || x.Name == RolGenericoAdmin);

		public bool IsActive => Estatus == Estatus.Activo;

		/// <summary>
		/// Clears identity and credentials and marks the user Baja; Roles is left as it is.
		/// </summary>
		public void Reset()
		{
			Id = null;
			Username = null;
			Password = null;
			Nombre = null;
			UserSettings = null;
			UserToken = null;
			Estatus = Estatus.Baja;
		}

		public bool HasPermission(RolePermission permission)
		{
			// True when any role shares at least one flag: a role holding flags 6 passes a check
			// for 2. Asking for None is always false, and asking for combined flags needs only one
			// of them.
			return Roles.Any(x => (x.Permissions & permission) != RolePermission.None);
		}

		public static async Task<Usuario> GetFromId(string id)
		{
			if (id == null)
			{
				// A null id throws before any API call is made.
				throw new System.ArgumentNullException(nameof(id));
			}
			return await App.PriveNiaApi.Usuarios.GetUsuario(id);
		}

		public override string ToString() => Nombre;

		public override bool Equals(object obj)
		{
			return obj is Usuario model && model.Id == Id;
		}

		public override int GetHashCode()
		{
			// A null Id hashes to 0, and two users with null Ids are equal under Equals.
			return Id?.GetHashCode() ?? 0;
		}

		public void BeginEdit()
		{
			if (!_inEdit)
			{
				_inEdit = true;
				// The copy is shallow: UserSettings and UserToken are shared references, so
				// CancelEdit restores which objects are assigned, not edits made inside them.
				_backupCopy = MemberwiseClone() as Usuario;
			}
		}

		public void EndEdit()
		{
			if (_inEdit)
			{
				_inEdit = false;
				_backupCopy = null;
			}
		}

		public void CancelEdit()
		{
			if (_inEdit)
			{
				Id = _backupCopy.Id;
				Username = _backupCopy.Username;
				Password = _backupCopy.Password;
				Nombre = _backupCopy.Nombre;
				UserSettings = _backupCopy.UserSettings;
				UserToken = _backupCopy.UserToken;
				Estatus = _backupCopy.Estatus;
				_inEdit = false;
            }
        }
	}
}
