/*
 * Waits until the XTU3SERVICE Windows service is running, starting it whenever it is seen stopped.
 * It then reads the enabled tuning controls through TuningInfo and writes one event-log entry if
 * the CPU or memory looks overclocked. Main polls the service every five seconds, and
 * GetCPUMemoryOC_status runs only after the service reports Running. The static outlog and
 * tuningInfo fields are shared between Main and that method.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceProcess;

namespace CMStatus {
    class Program {
        /// <summary>
        /// Shared event-log writer; Main sets its Source and Log before GetCPUMemoryOC_status
        /// writes to it.
        /// </summary>
        static EventLog outlog = new EventLog();
        static TuningInfo tuningInfo;
        static List<Intel.Overclocking.SDK.Tuning.ClientTuningControl> TuningControls { get; set; }
        static void Main(string[] args)
        {

            bool breaked = false;
            outlog.Source = "PowerBIOSServer_Out";
            outlog.Log = "OutLog";
            ServiceController myservice = new ServiceController();
            myservice.ServiceName = "XTU3SERVICE";

            // If the service is already running, the status is read once and the polling loop is
            // skipped entirely.
            if (myservice.Status == ServiceControllerStatus.Running)
            {
                breaked = true;
                GetCPUMemoryOC_status();
            }
            while (!breaked)
            {
                // ServiceController caches Status, so without Refresh the loop would keep seeing
                // the first value it read.
                myservice.Refresh();
                System.Threading.Thread.Sleep(5000); //check every 5 secs
                // Other states, such as a pending start, just loop again; if the service never
                // reaches Running, Main never returns.
                if (myservice.Status == ServiceControllerStatus.Stopped)
                {
                    myservice.Start();
                    continue;
                }
                else if (myservice.Status == ServiceControllerStatus.Running)
                {
                    breaked = true;
                    GetCPUMemoryOC_status();
                    break;
                }
            }
        }
        private static void GetCPUMemoryOC_status()
        {
            bool cpuOverclocked = false;
            bool memoryOverclocked = false;
            /*CPU and Memory Overclocking status */
            tuningInfo = new TuningInfo();
            TuningControls = tuningInfo.GetAvailableControls();

            if (TuningControls.Find(x => x.Id == 0x1D) != null) //CPU Core Ratio
            {
                // The CPU counts as overclocked only when the active value is strictly above the
                // default: active 45 and default 42 gives true, while equal values give false.
                Decimal DefaultValue = TuningControls.Find(x => x.Id == 0x1D).DefaultValue;
                if (TuningControls.Find(x => x.Id == 0x1D).ActiveValue > DefaultValue)
                {
                    cpuOverclocked = true;
                }
                else
                {
                    cpuOverclocked = false;
                }
            } //end CPU and Memory
            if (TuningControls.Find(x => x.Id == 0x40) != null) //Memory Frequency Ratio
            {
                // Any value whose text is not exactly "0", for example 1, marks memory as
                // overclocked.
                if (TuningControls.Find(x => x.Id == 0x40).ActiveValue.ToString() == "0")
                {
                    memoryOverclocked = false;
                }
                else
                {
                    memoryOverclocked = true;
                }
            }
            // If neither control is among the enabled controls, both flags stay false and nothing
            // is logged.
            if (cpuOverclocked | memoryOverclocked)
            {
                outlog.WriteEntry("Arg666^" + 3);
            }
        }
    }
}
