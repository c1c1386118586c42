/*
 * Launches the built program under mono in its self-test mode, then checks the report, CSV,
 * screenshot and saved language it leaves behind.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace ValvoMex.Tests
{
    public class SmokeTest
    {
        // Runs the program's own self-test as a user would: on the display, with a fresh HOME.
        [Fact]
        public void SelfTestPassesInEnglishAndSavesTheLanguage()
        {
            var exe=typeof(SmokeTest).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a=>a.Key=="Exe").Value;
            // A new HOME on each run means no language is saved beforehand.
            var home=Path.Combine(Path.GetTempPath(),"ValvoMexSmoke-"+Guid.NewGuid().ToString("N")); Directory.CreateDirectory(home);
            var png=Path.Combine(home,"OUT.png");
            var start=new ProcessStartInfo("mono","\""+exe+"\" --smoke \""+png+"\" --en"){UseShellExecute=false,WorkingDirectory=Path.GetDirectoryName(exe)};
            // With XDG_DATA_HOME removed, the test expects the data folder under
            // HOME/.local/share, where the last assertion looks.
            start.EnvironmentVariables["HOME"]=home; start.EnvironmentVariables.Remove("XDG_DATA_HOME");
            // After 90 s the process is killed, so the test cannot hang.
            using(var p=Process.Start(start)) if(!p.WaitForExit(90000)){ p.Kill(); Assert.Fail("the self-test did not close within 90 s"); }
            var txt=File.ReadAllText(png+".txt");
            Assert.StartsWith("PASS:",txt);
            // The number after "Sensors=", up to the next ';', must be positive.
            Assert.True(int.Parse(txt.Split(new[]{"Sensors="},StringSplitOptions.None)[1].Split(';')[0])>0,txt);
            Assert.StartsWith("Time;Device;Sensor;Type;Current;Minimum;Maximum",File.ReadAllText(png+".csv").TrimStart('\uFEFF'));
            Assert.True(File.Exists(png));
            Assert.Equal("en",File.ReadAllText(Path.Combine(home,".local","share","CyleTia","language.txt")).Trim());
        }
    }
}
