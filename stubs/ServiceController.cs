// Stand-in for Windows' service control manager and its services, which these machines lack: a
// service's status is the text of <ServiceName>.status in the working directory.
using System.IO;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus { Stopped = 1, StartPending, StopPending, Running, ContinuePending, PausePending, Paused }

    public class ServiceController
    {
        private ServiceControllerStatus? status;
        public string ServiceName { get; set; }
        private string StatusFile { get { return ServiceName + ".status"; } }

        public ServiceControllerStatus Status
        {
            get
            {
                if (status == null)
                {
                    if (!File.Exists(StatusFile))
                        throw new InvalidOperationException("Service " + ServiceName + " was not found.");
                    status = (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), File.ReadAllText(StatusFile).Trim());
                }
                return status.Value;
            }
        }

        public void Refresh()
        {
            status = null;
        }

        public void Start()
        {
            File.WriteAllText(StatusFile, "Running");
        }
    }
}
