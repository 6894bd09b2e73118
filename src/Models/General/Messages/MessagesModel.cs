/*
 * Represents one inbox message and the state of its list row. Title, Description, IsRead,
 * IsSelected, IsCheckboxVisible and CreateDate raise change notifications so bound rows refresh.
 * MessageIcon and DisplayCreateDate are derived from them on each read.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace DaltaLio.Models.General.Messages
{
	public class MessagesModel : HasNotifyPropertyChanged
    {
		public int Id { get; set; }
		public string ResourceId { get; set; }
		public string ApprovalId { get; set; }
		public NotificationEnum.NotificationTypeEnum NotificationType { get; set; }
		public string EmployeeId { get; set; }

		/// <summary>
		/// The backing fields are private; the public properties still carry their values when
		/// serialized.
		/// </summary>
		[JsonIgnore]
		private string _title;
		public string Title
		{
			get => _title;
			set
			{
				_title = value;
				// The notification name is a string literal, so renaming a property means updating
				// this string too.
				OnPropertyChanged("Title");
			}
		}

		[JsonIgnore]
		private string _description;
		public string Description
		{
			get => _description;
			set
			{
				_description = value;
				OnPropertyChanged("Description");
			}
		}

		[JsonIgnore]
		private bool _isRead;
		public bool IsRead
		{
			get => _isRead;
			set
			{
				_isRead = value;
				OnPropertyChanged("IsRead");
			}
		}

		[JsonIgnore]
		private bool _isSelected;
		public bool IsSelected
		{
			get => _isSelected;
			set
			{
				_isSelected = value;
				OnPropertyChanged("IsSelected");
			}
		}

		[JsonIgnore]
		private bool _isCheckboxVisible;
		public bool IsCheckboxVisible
		{
			get => _isCheckboxVisible;
			set
			{
				_isCheckboxVisible = value;
				OnPropertyChanged("IsCheckboxVisible");
			}
		}

		[JsonIgnore]
		private DateTime _createDate;
		public DateTime CreateDate
		{
			get => _createDate;
			set
			{
				_createDate = value;
				OnPropertyChanged("CreateDate");
			}
		}

		public string MessageIcon
		{
			get
			{
				// Unread messages get the first icon and read ones the second.
				if (!IsRead)
				{
					return "ic_message_1.png";
				}
				else
				{
					return "ic_message_2.png";
				}
			}
		}
		public string DisplayCreateDate
		{
			get
			{
				// Compares against the device's local date. A message from today shows only its
				// time, one from earlier this year shows month and day, and older ones add the
				// year.
				DateTime today = DateTime.Today;
				if (CreateDate.Date == today)
				{
					return $"{CreateDate: hh:mm tt}";
				}
				else if (CreateDate.Year == DateTime.Today.Year)
				{
					return $"{CreateDate:MMM d}";
				}
				else
				{
					return $"{CreateDate:MMM d, yyyy}";
				}
			}
		}

	}
}
