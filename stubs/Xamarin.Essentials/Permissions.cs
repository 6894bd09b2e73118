// Stand-in for Xamarin.Essentials Permissions: answers from StandIn.PermissionAnswers (granted unless
// the start or a test says otherwise; a permission in StandIn.RefuseNext is refused at its next
// request) and records each request.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message)
        {
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message)
        {
        }
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
        }

        public class Camera : BasePermission { }
        public class LocationWhenInUse : BasePermission { }
        public class StorageRead : BasePermission { }
        public class StorageWrite : BasePermission { }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return Task.FromResult(Answer<TPermission>());
        }

        /// <summary>
        /// No prompt is shown. A RefuseNext entry is cleared after its answer is read, so the
        /// refusal holds for this one request only.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            var status = Answer<TPermission>();
            StandIn.RefuseNext.Remove(typeof(TPermission).Name);
            StandIn.Record("permission " + typeof(TPermission).Name);
            return Task.FromResult(status);
        }

        /// <summary>
        /// Here this is true only for a Denied answer, whereas Android decides it from its own
        /// rationale flag.
        /// </summary>
        public static bool ShouldShowRationale<TPermission>() where TPermission : BasePermission, new()
        {
            return Answer<TPermission>() == PermissionStatus.Denied;
        }

        static PermissionStatus Answer<TPermission>()
        {
            if (StandIn.PermissionAnswers.TryGetValue(typeof(TPermission).Name, out var status))
                return status;
            return StandIn.RefuseNext.Contains(typeof(TPermission).Name) ? PermissionStatus.Denied : PermissionStatus.Granted;
        }
    }
}
