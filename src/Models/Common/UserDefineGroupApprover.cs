/*
 * A verifier group with its selectable approvers and the chosen one; changing the choice notifies
 * bound pickers. UserApproverDto flattens a group into two codes: the group code and the chosen
 * employee code.
 */
using System.Collections.Generic;
using DaltaLio.Helpers;
using Newtonsoft.Json;

namespace DaltaLio.Models.Common
{
    public class UserDefineGroupApprover : HasNotifyPropertyChanged
    {
        public string Title { get; set; } = string.Empty;
        public string Code { get; set; } = string.Empty;
        public string PickerKey { get; set; } = string.Empty;
        public List<UserApprover> ApproverList { get; set; } = new List<UserApprover>();

        [JsonIgnore]
        private UserApprover _selectedUserApprover;
        public UserApprover SelectedUserApprover 
        { 
            get => _selectedUserApprover;

            set
            {
                _selectedUserApprover = value;
                OnPropertyChanged(nameof(SelectedUserApprover));
            }

        }

        public class UserApprover
        {
            public string Code { get; set; } = string.Empty;
            public string Name { get; set; } = string.Empty;
        }
    }

    /// <summary>
    /// Declares an empty primary constructor; the converting constructor chains to it, so the
    /// empty-string defaults apply first.
    /// </summary>
    public class UserApproverDto()
    {
        public string VerifierGroupCode { get; set; } = string.Empty;
        public string EmployeeCode { get; set; } = string.Empty;

        public UserApproverDto(UserDefineGroupApprover groupApprover) : this()
        {
            // With no approver selected, the employee code becomes an empty string.
            EmployeeCode = groupApprover.SelectedUserApprover?.Code ?? ""; //when required false;
            VerifierGroupCode = groupApprover.Code;
        }
    }
}
