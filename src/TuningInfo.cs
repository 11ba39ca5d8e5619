/*
 * Wraps the tuning library singleton. The constructor initializes it before any query runs.
 * GetAvailableControls copies only controls whose Enabled flag is set into a new list, so callers
 * searching that list never find disabled controls.
 */
using Intel.Overclocking.SDK.Tuning;
using System.Collections.Generic;

namespace CMStatus
{
    public class TuningInfo
    {
        private ITuningLibrary tuning;
        public TuningInfo()
        {
            tuning = TuningLibrary.Instance;
            tuning.Initialize();
        }
        public List<ClientTuningControl> GetAvailableControls()
        {
            if (tuning == null) return null;
            List<ClientTuningControl> tuningControlList = tuning.GetAvailableControls();
            List<ClientTuningControl> enabledControls = new List<ClientTuningControl>();
            foreach (var control in tuningControlList)
            {
                if (control.Enabled)
                {
                    enabledControls.Add(control);
                }
            }          
            return enabledControls;
        }
        
        public ClientTuningControl GetClientTuningControl(uint controlId)
        {
            if (tuning == null) return null;
            return tuning.GetControl(controlId);                        
        }
        /// <summary>
        /// Passes the id and value straight to the library, which sets rebootRequired and the
        /// returned result.
        /// </summary>
        public bool Tune(uint id, decimal value, out bool rebootRequired)
        {
            return tuning.Tune(id, value, out rebootRequired);
        }
    }
    
    
}
