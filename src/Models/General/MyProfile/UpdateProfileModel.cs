/*
 * Wraps a profile update's approval status and its list of changed fields. Status text, colors and
 * a button label come from passing ApprovalStatus to StatusEnum helpers. These are recomputed on
 * each read and raise no change notifications.
 */
using DaltaLio.Helpers.Enums;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace DaltaLio.Models.General.MyProfile
{
	public class UpdateProfileModel
	{
		[JsonProperty("approvalStatus")]
		public string ApprovalStatus { get; set; }

		[JsonProperty("updatedDetails")]
		public ObservableCollection<UpdateProfileItemModel> UpdatedDetails { get; set; }

		public string UpdateProfileStatusDescription
		{
			get => StatusEnum.GetApprovalStatusDescription(ApprovalStatus);
		}
		public Xamarin.Forms.Color UpdateProfileStatusColor
		{
			get => StatusEnum.GetStatusColor(ApprovalStatus);
		}

		public string UpdateProfileStatusButton
		{
			get => StatusEnum.GetUpdateProfileStatusDescription(ApprovalStatus);
		}

		public Xamarin.Forms.Color UpdateProfileStatusButtonColor
		{
			get => StatusEnum.GetUpdateProfileStatusColor(ApprovalStatus);
		}
	}
}
