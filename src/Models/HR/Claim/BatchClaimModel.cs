/*
 * Holds one claim batch for data binding: the ClaimModel items it contains, the employee it
 * belongs to, and its budget. Code, Name, Remarks and BudgetAmount raise change notifications
 * through the base class when set. The other properties do not, so a bound view only refreshes for
 * those four. HasProfilePhoto and BudgetWithCurrency are recomputed on every read.
 */
using DaltaLio.Helpers;
using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace DaltaLio.Models.HR.Claim
{
	public class BatchClaimModel : HasNotifyPropertyChanged
	{
		public ObservableCollection<ClaimModel> ClaimList { get; set; } = new ObservableCollection<ClaimModel>();
		public int Id { get; set; }
		public string EmployeeId { get; set; }
		public string EmployeeName { get; set; }
		public byte[] ProfilePhoto { get; set; }
		public string Position { get; set; }

		/// <summary>
		/// JsonIgnore sits on the private backing field rather than the property, so Newtonsoft
		/// still serializes the public Code property. The same holds for the other backing fields
		/// below.
		/// </summary>
		[JsonIgnore]
		private string _code;
		public string Code
		{
			get
			{
				return _code;
			}
			set
			{
				_code = value;
				OnPropertyChanged("Code");
			}
		}

		[JsonIgnore]
		private string _name;
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
				OnPropertyChanged("Name");
			}
		}

		[JsonIgnore]
		private string _remarks;
		public string Remarks
		{
			get
			{
				return _remarks;
			}
			set
			{
				_remarks = value;
				OnPropertyChanged("Remarks");
			}
		}

		[JsonIgnore]
		private decimal _budgetAmount;
		public decimal BudgetAmount
		{
			get
			{
				return _budgetAmount;
			}
			set
			{
				_budgetAmount = value;
				OnPropertyChanged("BudgetAmount");
			}
		}

		public DateTime? ApplicationDate { get; set; }
		public bool HasProfilePhoto
		{
			get
			{
				if (ProfilePhoto == null)
					return false;
				if (ProfilePhoto.Length == 0)
					return false;
				// GetUpperBound(0) is Length - 1, so only an array of three or more bytes counts
				// as a photo. A 2-byte array gives 1 here and returns false.
				if (ProfilePhoto.GetUpperBound(0) < 2)
					return false;
				return true;
			}
		}

		public string BudgetWithCurrency
		{
			get
			{
				// The amount uses decimal's current-culture default formatting with no grouping
				// and keeps its stored scale; for example, 1500.5 gives "RM1500.5".
				return $"RM{BudgetAmount}";
			}
		}
	}
}
