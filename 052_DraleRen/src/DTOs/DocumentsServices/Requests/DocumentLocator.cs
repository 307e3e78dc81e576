/*
 * Names a document and says what to do when one of that name already exists.
 */
using System.ComponentModel.DataAnnotations;

namespace DraleRen.DTOs.DocumentsServices.Requests
{
    public class DocumentLocator
    {
        [Required]
        public string Name { get; set; }

        public string Id { get; set; }

        /// <summary>
        /// Defaults to true through the backing field, so a value that is never set means replace.
        /// </summary>
        public bool ReplaceExisting { get { return _replaceExisting; }  set { _replaceExisting = value; } }

        private bool _replaceExisting = true;

        /// <summary>
        /// Defaults to ReplaceExisting, the first member with value 0, and is set separately from
        /// the bool above.
        /// </summary>
        public ConflictResolution OnConflict { get { return _oConflict; } set { _oConflict = value; } }

        private ConflictResolution _oConflict;

        public enum ConflictResolution
        {
            ReplaceExisting,
            RenameIncoming,
            Fail
        }
    }
}
