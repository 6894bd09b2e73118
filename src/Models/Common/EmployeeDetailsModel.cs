/*
 * Employee record for lists and profile views. Name, ProfilePhoto and IsSelected raise change
 * notifications through the base entity. NameWithCode joins name and code, so name "X" and code
 * "42" give "X - 42".
 */
using DaltaLio.Models.Database;
using Newtonsoft.Json;

namespace DaltaLio.Models.Common
{
    public class EmployeeDetailsModel : BaseEntity
    {
        private string _name;
        private byte[]? _profilePhoto;

        public int Id { get; set; }
        public string Code { get; set; }
        public string? PersonalId { get; set; }
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
        public string? PersonalEmail { get; set; }
        public string? Position { get; set; }
        public byte[]? ProfilePhoto
        {
            get => _profilePhoto;
            set
            {
                _profilePhoto = value;
                OnPropertyChanged(nameof(ProfilePhoto));
            }
        }

        public string NameWithCode => Name + " - " + Code;

        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// True only for arrays of at least three bytes, because the upper bound must exceed 1: a
        /// 2-byte array has upper bound 1 and counts as no photo.
        /// </summary>
        public bool HasProfilePhoto => ProfilePhoto != null && ProfilePhoto.Length > 0 && ProfilePhoto.GetUpperBound(0) > 1;
    }
}
