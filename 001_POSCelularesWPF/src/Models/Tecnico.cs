/*
 * A technician whose edits can be rolled back through IEditableObject. BeginEdit snapshots the
 * object with MemberwiseClone, CancelEdit copies the snapshot's values back, and EndEdit discards
 * it. Equality and hashing use only Id.
 */
using POSCelulares_WPF.Internal;
using System;
using System.ComponentModel;
using MivoRio.Persistence.Common.Enums.dbo;

namespace POSCelulares_WPF.Models
{
	public class Tecnico : BindableBase, IEditableObject
	{
		private bool _inEdit;
		private Tecnico _backupCopy;
		private string _nombre;

		public long Id { get; set; }

		public string Nombre
		{
			get => _nombre;
			set => SetProperty(ref _nombre, value);
		}

		public DateTime FechaAlta { get; set; }

		public Estatus Estatus { get; set; } = Estatus.Activo;

		public bool IsActive => Estatus == Estatus.Activo;

		public static Tecnico SinAsignar = new Tecnico { Id = 0, Nombre = "SIN ASIGNAR", Estatus = Estatus.Activo };

		/// <summary>
		/// Any technician with Id 0 counts as unassigned, including a new object whose Id was never
		/// set.
		/// </summary>
		public bool IsSinAsignar => Id == SinAsignar.Id;

		public override string ToString() => Nombre;

		public override bool Equals(object obj)
		{
			// Two technicians with the same Id are equal even when their other fields differ;
			// GetHashCode matches this.
			return obj is Tecnico model && model.Id == Id;
		}

		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}

		public void BeginEdit()
		{
			// A second BeginEdit keeps the first snapshot.
			if (!_inEdit)
			{
				_inEdit = true;
				_backupCopy = MemberwiseClone() as Tecnico;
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
				// Nombre is restored through its setter, so bindings see the rollback.
				Nombre = _backupCopy.Nombre;
				FechaAlta = _backupCopy.FechaAlta;
				Estatus = _backupCopy.Estatus;
				_inEdit = false;
			}
		}
	}
}
