/*
 * Opens the device's pickers and camera behind a permission check, and converts picked files and
 * server data into AttachmentFile objects and back. The picker and camera methods first ask
 * PermissionManager for access; if access is refused, most of them show an alert that can open the
 * app's settings page, and all of them return null. A captured photo is copied into the cache
 * directory so a FileResult points at a local file. The conversion methods map between
 * AttachmentFile, raw byte arrays and AttachmentDto, and build download links from the base URL
 * that GetURL returns.
 */
using DaltaLio.CustomRenderer;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DaltaLio.Helpers
{
    public class AttachmentHelper
    {
        /// <summary>
        /// Only for the DaltaLio customer build is a "base_url" value read from SecureStorage; a
        /// null or empty stored value, or any other customer, falls back to Constants.BASE_URL.
        /// </summary>
        public static async Task<string> GetURL()
        {
            if(Constants.Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.DaltaLio)
            {
                string baseUrl = await SecureStorage.GetAsync("base_url");
                if(baseUrl != null && baseUrl != "")
                {
                    return baseUrl;
                }
            }
            return Constants.Constants.BASE_URL;
        }
        public async Task<FileResult> OpenImagePicker()
        {
            // A refused permission skips the picker and goes to the settings prompt; a cancelled
            // pick or any exception from the picker comes back as null.
            if (await PermissionManager.Instance.RequestPermission())
            {
                FileResult file;
                try
                {
                    file = await FilePicker.PickAsync(PickOptions.Images);
                }
                catch (Exception ex)
                {
                    return null;
                }
                return file;
            }
            GoToSettings();
            return null;
        }

        public async Task<FileResult> OpenFilePicker()
        {
            // Unlike the other pickers, a refused permission here returns null without showing the
            // settings prompt.
            if (await PermissionManager.Instance.RequestPermission())
            {
                FileResult file;
                try
                {
                    file = await FilePicker.PickAsync(null);
                }
                catch (Exception ex)
                {
                    return null;
                }
                return file;
            }
            return null;
        }

        public async Task<ObservableCollection<FileResult>> OpenMultipleFilePicker()
        {
            if (await PermissionManager.Instance.RequestPermission())
            {
                ObservableCollection<FileResult> files;
                try
                {
                    // The selected results are wrapped in a new ObservableCollection; if the
                    // picker throws, the method returns null instead.
                    files = new ObservableCollection<FileResult>(await FilePicker.PickMultipleAsync(null));
                }
                catch (Exception ex)
                {
                    return null;
                }
                return files;
            }
            GoToSettings();
            return null;
        }

        public async Task<FileResult> OpenCamera()
        {
            var permissionManager = PermissionManager.Instance;
            // Both permissions are requested before either is checked, so the user may see both
            // prompts even if the first is refused.
            var photoPermission = await permissionManager.RequestPhotoPermission();
            FileResult file;
            var storagePermission = await permissionManager.RequestPermission();
            if (photoPermission && storagePermission)
            {
                try
                {
                    var photo = await MediaPicker.CapturePhotoAsync();
                    // The captured photo is copied to local storage by LoadPhotoAsync; a null
                    // photo, which means the user cancelled, passes through as null.
                    file = await LoadPhotoAsync(photo);
                }
                catch (FeatureNotSupportedException)
                {
                    return null;
                }
                catch (PermissionException)
                {
                    return null;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("CapturePhotoAsync THREW: " + ex.Message);
                    return null;
                }
                return file;
            }
            // The prompt then reads "Please allow media and photo permission to continue."
            GoToSettings(" and photo");
            return null;
        }

        async Task<FileResult> LoadPhotoAsync(FileResult photo)
        {
            // canceled
            if (photo == null)
            {
                return null;
            }
            var extension = Path.GetExtension(photo.FileName);
            // A file name with no extension gets ".jpg", so the cached copy always has one.
            extension = extension == null || extension == "" ? ".jpg" : extension;
            // save the file into local storage
            var newFile = Path.Combine(FileSystem.CacheDirectory, string.Format("IMG_{0:yyyyMMdd_HHmmss}", DateTime.Now) + extension);
            using (var stream = await photo.OpenReadAsync())
            using (var newStream = File.OpenWrite(newFile))
                await stream.CopyToAsync(newStream);

            // The returned FileResult points at the cached copy and keeps the original content
            // type.
            return new FileResult(newFile, photo.ContentType);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it and the calling method returns null
        /// before the user answers the alert.
        /// </summary>
        async private void GoToSettings(string additionalPermission = "")
        {
            var attachmentService = DependencyService.Get<IAttachmentService>();
            bool answer = await Application.Current.MainPage.DisplayAlert("Permission", "Please allow media" + additionalPermission + " permission to continue.", "Go to Settings", "Cancel");
            if (answer)
            {
                attachmentService.OpenPermissionSettings();
            }
        }

        /// <summary>
        /// Copies the stream in 16 KB chunks until Read returns 0 and returns everything read; it
        /// does not dispose the input.
        /// </summary>
        public static byte[] ReadFully(Stream input)
        {
            var buffer = new byte[16 * 1024];
            using (var ms = new MemoryStream())
            {
                var read = 0;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Names are compared with ordinal, case-sensitive string equality, so "a.jpg" and "A.jpg"
        /// count as different files.
        /// </summary>
        public bool CheckIfFileAlreadyExists(ObservableCollection<AttachmentFile> files, AttachmentFile newFile)
        {
            var existingFiles = new ObservableCollection<string>(files.Select(p => p.Name));
            foreach (var file in existingFiles)
            {
                if (newFile.Name == file)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A null or empty collection gives an empty list, never null; StreamBytes values are added
        /// as they are, including null.
        /// </summary>
        public List<byte[]> GetAttachmentsByStream(ObservableCollection<AttachmentFile> files)
        {
            var result = new List<byte[]>();
            if (files == null || files.Count == 0)
            {
                return result;
            }
            foreach (var file in files)
            {
                var bytes = file.StreamBytes;
                result.Add(bytes);
            }
            return result;
        }

        public List<AttachmentDto> GetAttachmentsByDto(ObservableCollection<AttachmentFile> files)
        {
            var result = new List<AttachmentDto>();
            if (files == null || files.Count == 0)
            {
                return result;
            }
            foreach (var file in files)
            {
                var bytes = file.StreamBytes;
                result.Add(new AttachmentDto()
                {
                    Id = file.Id,
                    Attachment = file.StreamBytes,
                    FileName = file.Name
                });
            }
            return result;
        }

        /// <summary>
        /// Non-empty arrays become AttachmentFile items named Attachment_, a timestamp, a running
        /// number and fileType; null or empty arrays are skipped.
        /// </summary>
        public async Task<List<AttachmentFile>> ConvertStreamsToAttachments(List<byte[]> files, bool isEditable, string fileType = "jpg")
        {
            var result = new List<AttachmentFile>();
            if (files == null || files.Count == 0)
            {
                return result;
            }
            var n = 1;
            foreach (var bytes in files)
            {
                if(bytes != null && bytes.Length != 0)
                {
                    var name = string.Format("Attachment_{0:yyyyMMdd_HHmmss}_{1}", DateTime.Now, n) + "." + fileType;
                    result.Add(new AttachmentFile()
                    {
                        Name = name,
                        IsEditable = isEditable,
                        StreamBytes = bytes,
                        IsBytes = true
                    });
                    // The counter goes up only for kept arrays, so with three inputs whose middle
                    // one is empty the names end in _1 and _2.
                    n++;
                }
            }
            return result;
        }

        public async Task<List<AttachmentFile>> ConvertDtoToAttachments(List<AttachmentDto> files, bool isEditable)
        {
            // The base URL is fetched before the null check, so even an empty input triggers the
            // SecureStorage read.
            var downloadUrl = await GetURL();
            var result = new List<AttachmentFile>();
            if (files == null || files.Count == 0)
            {
                return result;
            }
            var n = 1;
            foreach (var file in files)
            {
                if (file != null)
                {
                    // A null Attachment makes the left side true, so an entry is dropped only when
                    // Attachment is a non-null empty array and Id is 0.
                    if (file.Attachment?.Length != 0 || file.Id != 0)
                    {
                        // A null Attachment becomes an empty array, and the link joins the base
                        // URL and FileUrl with one "/" between them.
                        result.Add(new AttachmentFile() {
                            Id = file.Id,
                            Name = file.FileName,
                            IsEditable = isEditable,
                            StreamBytes = file.Attachment ?? new byte[0],
                            DownloadableLink = downloadUrl + "/" + file.FileUrl,
                            IsBytes = false
                        });
                        n++;
                    }
                }
            }
            return result;
        }
    }
}
