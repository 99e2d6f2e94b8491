using System;
using System.ComponentModel;
using POSCelulares_WPF.Internal;

namespace POSCelulares_WPF.Models
{
    /// <summary>
    /// A staff note that can be edited and rolled back through IEditableObject.
    /// </summary>
    public class Nota : BindableBase, IEditableObject
    {
        private int _id;
        private string _texto;
        private string _color;
        private Usuario _usuario;

        public int Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }
        public string Texto
        {
            get => _texto;
            set => SetProperty(ref _texto, value);
        }
        public string Color
        {
            get => _color;
            set => SetProperty(ref _color, value);
        }
        public Usuario Usuario
        {
            get => _usuario;
            set
            {
                if (SetProperty(ref _usuario, value))
                {
                    // Keeps UsuarioId in step with the user object. It becomes null when the user
                    // is cleared.
                    UsuarioId = _usuario?.Id;
                }
            }
        }

        /// <summary>
        /// Just a simple Id to interact with the local db
        /// </summary>
        public string UsuarioId { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime ModifiedAt { get; set; }

        #region IEditableObject Implementation
        /// <summary>
        /// Set it to false, so it can get Updated on Closing
        /// Can be also used to check if the note has any Change(s).
        /// </summary>
        private bool _inEdit;

        /// <summary>
        /// A shallow copy taken when editing begins.
        /// Used to restore all the values it has when the operation was canceled!
        /// </summary>
        private Nota _backupCopy;

        /// <summary>
        /// Begins the editing mode, sets its _inEdit to true.
        /// </summary>
        public void BeginEdit()
        {
            // A repeated BeginEdit keeps the original snapshot.
            if (_inEdit)
                return;

            _inEdit = true;
            // A shallow copy, so Usuario is shared with the backup.
            _backupCopy = MemberwiseClone() as Nota;
        }

        /// <summary>
        /// Restores the current object from its backup copy
        /// and calls <see cref="EndEdit"/>
        /// </summary>
        public void CancelEdit()
        {
            // Cancel does nothing outside an edit.
            if (!_inEdit)
                return;

            // Restore all properties from the backup copy
            Misc.RestorePropertiesFromBackupObject(this, _backupCopy);

            // End editing
            EndEdit();
        }

        /// <summary>
        /// Ends the editing mode, sets its _inEdit to false.
        /// Basically it will be updated at next try to getting closed
        /// Also after it was closed
        /// </summary>
        public void EndEdit()
        {
            if (!_inEdit)
                return;

            _inEdit = false;
            _backupCopy = null;
        }
        #endregion

        public override bool Equals(object obj)
        {
            // Equality and hash use Id only. New notes that share a default Id compare as equal.
            if (obj is Nota other)
                return other.Id == this.Id;

            return false;
        }

        public override int GetHashCode() => this.Id.GetHashCode();
    }
}
