// Stand-in for Intel's overclocking SDK, which drives the processor itself. Its controls are the lines
// "id default active enabled" of controls.txt in the working directory, e.g. "0x1D 40 45 true".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Intel.Overclocking.SDK.Tuning
{
    public class ClientTuningControl
    {
        public uint Id { get; set; }
        public decimal DefaultValue { get; set; }
        public decimal ActiveValue { get; set; }
        public bool Enabled { get; set; }
    }

    public interface ITuningLibrary
    {
        void Initialize();
        List<ClientTuningControl> GetAvailableControls();
        ClientTuningControl GetControl(uint controlId);
        bool Tune(uint id, decimal value, out bool rebootRequired);
    }

    public class TuningLibrary : ITuningLibrary
    {
        const string ControlsFile = "controls.txt";
        public static ITuningLibrary Instance { get; } = new TuningLibrary();
        private List<ClientTuningControl> controls = new List<ClientTuningControl>();

        public void Initialize()
        {
            controls = File.ReadAllLines(ControlsFile)
                .Select(line => line.Split(new char[0], StringSplitOptions.RemoveEmptyEntries))
                .Select(fields => new ClientTuningControl
                {
                    Id = Convert.ToUInt32(fields[0], 16),
                    DefaultValue = decimal.Parse(fields[1], CultureInfo.InvariantCulture),
                    ActiveValue = decimal.Parse(fields[2], CultureInfo.InvariantCulture),
                    Enabled = bool.Parse(fields[3])
                }).ToList();
        }

        public List<ClientTuningControl> GetAvailableControls()
        {
            return new List<ClientTuningControl>(controls);
        }

        public ClientTuningControl GetControl(uint controlId)
        {
            return controls.Find(x => x.Id == controlId);
        }

        public bool Tune(uint id, decimal value, out bool rebootRequired)
        {
            rebootRequired = false;
            ClientTuningControl control = GetControl(id);
            if (control == null) return false;
            control.ActiveValue = value;
            File.WriteAllLines(ControlsFile, controls.Select(c => string.Format(CultureInfo.InvariantCulture,
                "0x{0:X} {1} {2} {3}", c.Id, c.DefaultValue, c.ActiveValue, c.Enabled.ToString().ToLower())));
            return true;
        }
    }
}
