/*
 * Runs the CMStatus program and its TuningInfo class against the stub files in a fresh temporary
 * working directory, then checks what they write to the OutLog event log. Each test writes its own
 * controls.txt first. Parallel runs are off because all tests share the working directory and the
 * log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CMStatus;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CMStatusTests
{
    static CMStatusTests()
    {
        string dir = Path.Combine(Path.GetTempPath(), "cmstatus-" + Guid.NewGuid());
        Directory.CreateDirectory(dir);
        // The stubs read and write controls.txt and the .status file relative to this directory.
        Environment.CurrentDirectory = dir;
        // Points Mono's event log at files in the same directory.
        Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(dir, "eventlog"));
    }

    static EventLogEntry[] RunProgram(string controls, string service)
    {
        File.WriteAllText("controls.txt", controls);
        File.WriteAllText("XTU3SERVICE.status", service);
        // OutLog may not exist before the first run, so counting earlier entries lets Skip return
        // only the entries written by this run.
        int before = EventLog.Exists("OutLog") ? new EventLog("OutLog").Entries.Count : 0;
        typeof(TuningInfo).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
        return new EventLog("OutLog").Entries.Cast<EventLogEntry>().Skip(before).ToArray();
    }

    /// <summary>
    /// The program is expected to log exactly when an enabled control's active value differs from
    /// its default. For example, 0x1D has default 40 and active 45, so it logs. The same change on
    /// a disabled control does not.
    /// </summary>
    [Theory]
    [InlineData("0x1D 40 45 true\n0x40 0 0 true", true)]
    [InlineData("0x1D 40 40 true\n0x40 0 8 true", true)]
    [InlineData("0x1D 40 40 true\n0x40 0 0 true", false)]
    [InlineData("0x1D 40 45 false\n0x40 0 0 true", false)]
    public void WritesEntryOnlyWhenOverclocked(string controls, bool overclocked)
    {
        EventLogEntry[] entries = RunProgram(controls, "Running");
        Assert.Equal(overclocked ? 1 : 0, entries.Length);
        if (overclocked)
        {
            Assert.Equal("Arg666^3", entries[0].Message);
            Assert.Equal("PowerBIOSServer_Out", entries[0].Source);
        }
    }

    [Fact]
    public void StartsStoppedServiceThenChecks()
    {
        // The stub's Start writes Running, so this run expects the service to be started and then
        // checked as usual.
        Assert.Single(RunProgram("0x1D 40 45 true", "Stopped"));
        Assert.Equal("Running", File.ReadAllText("XTU3SERVICE.status"));
    }

    [Fact]
    public void ReadsEnabledControls()
    {
        File.WriteAllText("controls.txt", "0x1D 40 45 true\n0x40 0 8 false");
        TuningInfo info = new TuningInfo();
        Assert.Equal(new uint[] { 0x1D }, info.GetAvailableControls().Select(c => c.Id));
        Assert.Equal(8, info.GetClientTuningControl(0x40).ActiveValue);
    }

    [Fact]
    public void TuneSetsControl()
    {
        File.WriteAllText("controls.txt", "0x1D 40 45 true\n0x40 0 8 true");
        bool rebootRequired;
        Assert.True(new TuningInfo().Tune(0x1D, 50, out rebootRequired));
        // A fresh TuningInfo reads the value back, so the change must outlive the first instance.
        Assert.Equal(50, new TuningInfo().GetClientTuningControl(0x1D).ActiveValue);
    }
}
