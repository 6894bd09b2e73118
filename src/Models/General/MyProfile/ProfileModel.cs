/*
 * Deserializes an employee profile in three sections: personal, employment and emergency. Each
 * section is a nested class whose properties map to camelCase JSON keys through JsonProperty.
 * Values are taken as given, with nothing derived or checked. Most fields stay plain strings,
 * including salary and contact numbers.
 */
using Newtonsoft.Json;
using System;

namespace DaltaLio.Models.General.MyProfile
{
	public class ProfileModel
	{
		/// <summary>
		/// A section missing from the JSON stays null, so check it before reaching into its fields.
		/// </summary>
		[JsonProperty("personalInformation")]
		public PersonalInformationDto PersonalInformation { get; set; }

		[JsonProperty("employmentInformation")]
		public EmploymentInformationDto EmploymentInformation { get; set; }

		[JsonProperty("emergencyInformation")]
		public EmergencyInformationDto EmergencyInformation { get; set; }


		public class PersonalInformationDto
		{
			/// <summary>
			/// Newtonsoft reads a byte array from a base64 string in the JSON.
			/// </summary>
			[JsonProperty("profilePhoto")]
			public byte[] ProfilePhoto { get; set; }

			[JsonProperty("fullName")]
			public string FullName { get; set; }

			/// <summary>
			/// Not nullable, so an absent value leaves DateTime.MinValue.
			/// </summary>
			[JsonProperty("dateOfBirth")]
			public DateTime DateOfBirth { get; set; }

			/// <summary>
			/// Stored as received; nothing here recomputes it from DateOfBirth.
			/// </summary>
			[JsonProperty("age")]
			public int Age { get; set; }

			[JsonProperty("gender")]
			public string Gender { get; set; }

			[JsonProperty("race")]
			public string Race { get; set; }

			[JsonProperty("religion")]
			public string Religion { get; set; }

			[JsonProperty("maritalStatus")]
			public string MaritalStatus { get; set; }

			[JsonProperty("nationality")]
			public string Nationality { get; set; }

			[JsonProperty("countryOfOrigin")]
			public string CountryOfOrigin { get; set; }

			[JsonProperty("bloodGroup")]
			public string BloodGroup { get; set; }

			[JsonProperty("familyName")]
			public string FamilyName { get; set; }

			[JsonProperty("firstName")]
			public string FirstName { get; set; }

			[JsonProperty("lastName")]
			public string LastName { get; set; }

			[JsonProperty("idNumber")]
			public string IdNumber { get; set; }

			[JsonProperty("passportNumber")]
			public string PassportNumber { get; set; }

			[JsonProperty("disability")]
			public string Disability { get; set; }

			[JsonProperty("permanentAddress")]
			public string PermanentAddress { get; set; }

			[JsonProperty("correspondenceAddress")]
			public string CorrespondenceAddress { get; set; }

			[JsonProperty("personalContactNumber")]
			public string PersonalContactNumber { get; set; }

			[JsonProperty("homeContactNumber")]
			public string HomeContactNumber { get; set; }

			/// <summary>
			/// The key is spelled facimile; renaming it would stop this property from binding to
			/// that JSON field.
			/// </summary>
			[JsonProperty("facimile")]
			public string Facimile { get; set; }

			[JsonProperty("personalEmail")]
			public string PersonalEmail { get; set; }
		}


		/// <summary>
		/// Holds work details such as the organisation levels, reporting line, groups and pay;
		/// every field but JoinDate is a string.
		/// </summary>
		public class EmploymentInformationDto
		{
			[JsonProperty("employeeId")]
			public string EmployeeId { get; set; }

			/// <summary>
			/// An absent join date also leaves DateTime.MinValue.
			/// </summary>
			[JsonProperty("joinDate")]
			public DateTime JoinDate { get; set; }

			[JsonProperty("branch")]
			public string Branch { get; set; }

			[JsonProperty("company")]
			public string Company { get; set; }

			[JsonProperty("division")]
			public string Division { get; set; }

			[JsonProperty("department")]
			public string Department { get; set; }

			[JsonProperty("section")]
			public string Section { get; set; }

			[JsonProperty("position")]
			public string Position { get; set; }

			[JsonProperty("workContactNumber")]
			public string WorkContactNumber { get; set; }

			[JsonProperty("companyEmail")]
			public string CompanyEmail { get; set; }

			[JsonProperty("reportToEmployee")]
			public string ReportToEmployee { get; set; }

			[JsonProperty("reportToPosition")]
			public string ReportToPosition { get; set; }

			[JsonProperty("classifications")]
			public string Classifications { get; set; }

			/// <summary>
			/// Kept as text, so no numeric formatting or arithmetic happens here.
			/// </summary>
			[JsonProperty("monthlySalary")]
			public string MonthlySalary { get; set; }

			[JsonProperty("grade")]
			public string Grade { get; set; }

			[JsonProperty("leaveGroup")]
			public string LeaveGroup { get; set; }

			[JsonProperty("claimGroup")]
			public string ClaimGroup { get; set; }

			/// <summary>
			/// The key is spelled workgroupGroup, exactly as given.
			/// </summary>
			[JsonProperty("workgroupGroup")]
			public string WorkgroupGroup { get; set; }

			[JsonProperty("payrollGroup")]
			public string PayrollGroup { get; set; }
		}


		/// <summary>
		/// Holds an emergency contact's name, number and relationship, all as strings.
		/// </summary>
		public class EmergencyInformationDto
		{
			[JsonProperty("emergencyContactPerson")]
			public string EmergencyContactPerson { get; set; }

			[JsonProperty("emergencyContactNumber")]
			public string EmergencyContactNumber { get; set; }

			[JsonProperty("relationship")]
			public string Relationship { get; set; }
		}



	}
}
