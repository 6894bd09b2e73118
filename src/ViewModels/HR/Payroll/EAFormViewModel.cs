/*
 * Lets the user pick a year from a fixed list and downloads that year's EA form as a PDF. Setting
 * SelectedYear is what starts the download: the setter calls DownloadEAForm, which asks for
 * storage write permission, names the file from the year and the current time, shows a progress
 * notification and then hands the repository's response to DownloadFileHelper to save or cancel.
 * IsBusy stops a second download from starting while one runs, so a year picked during a download
 * is stored but not downloaded.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Helpers;
using DaltaLio.Repository.HR;
using DaltaLio.ViewModels.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Payroll;
using System.Collections.ObjectModel;

namespace DaltaLio.ViewModels.HR.Payroll
{
    public class EAFormViewModel : BaseViewModel
    {

        private ObservableCollection<string> _forms;
        public ObservableCollection<string> Forms
        {
            get { return _forms; }
            set {
                _forms = value;
                OnPropertyChanged("Forms");
            }
        }
        private readonly PayrollRepository payrollRepository;
        public Action<string> ShowNoPermission;

        private string _selectedYear;

        public string SelectedYear
        {
            get { return _selectedYear; }
            set { _selectedYear = value;
                // The download starts before the change notification is raised, and because
                // DownloadEAForm is async void the setter does not wait for it to finish.
                DownloadEAForm();
                OnPropertyChanged("SelectedYear"); }
        }

        public EAFormViewModel()
        {
            payrollRepository = new PayrollRepository();
            SetupDemoData();
        }

        void SetupDemoData()
        {
            // Years run from newest to oldest, so the first entry is the most recent one.
            Forms = new ObservableCollection<string>()
            {
                "2023",
                "2022",
                "2021",
                "2020",
                "2019",
                "2018",
                "2017",
                "2016",
                "2015",
                "2014",
            };
        }

        public async void DownloadEAForm()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            // Each call below passes this id, which ties the progress, save and cancel calls to
            // the same notification.
            int attachmentDownloadID = DownloadFileHelper.GetIDForDownloadNotif();
            try
            {
                var storagePermission = await Permissions.RequestAsync<Permissions.StorageWrite>();
                if (storagePermission is PermissionStatus.Granted)
                {
                    var inputTime = DateTime.Now;
                    // Hours, minutes and seconds are not zero-padded, so year 2023 at 14:05:07
                    // gives EAForm-2023_1457.pdf.
                    var fileName = "EAForm-" + SelectedYear+"_"+ inputTime.TimeOfDay.Hours.ToString()+ inputTime.TimeOfDay.Minutes.ToString()+ inputTime.TimeOfDay.Seconds.ToString() + ".pdf";

                    DownloadFileHelper.ShowProgress(fileName, attachmentDownloadID);

                    var response = await payrollRepository.DownloadEAForm(SelectedYear);
                    if (response.Success)
                    {
                        DownloadFileHelper.DownloadFile(response.Data, fileName, attachmentDownloadID);
                    }
                    else
                    {
                        DownloadFileHelper.CancelDownloadFile(attachmentDownloadID, response.Message);
                    }
                }
                else
                {
                    ShowNoPermission.Invoke("App needs permission to download files");
                }
            }
            catch (Exception e)
            {
                DownloadFileHelper.CancelDownloadFile(attachmentDownloadID, e.Message);
            }
            finally
            {
                IsFetching = false;
                IsRefreshing = false;
                IsBusy = false;
            }
        }
    }
}
