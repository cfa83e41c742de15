using System;
using System.Diagnostics;
using System.IO;

namespace SealSoftDog.Tests
{
    /// <summary>
    /// Prepares the stand-in USB key (stubs/NuDisk21) with nudisk21-prepare, the way README does,
    /// in a temp file that NUDISK21_KEY points the key at: the given password, an empty cluster.
    /// </summary>
    public static class TestKey
    {
        public static void Prepare(string password)
        {
            string path = Path.Combine(Path.GetTempPath(), "SealSoftDog.Tests", "NuDisk21.key");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            Environment.SetEnvironmentVariable("NUDISK21_KEY", path);
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(Path.GetDirectoryName(typeof(TestKey).Assembly.Location), "nudisk21-prepare"), password)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            start.EnvironmentVariables["NUDISK21_KEY"] = path;
            using (Process prepare = Process.Start(start))
            {
                prepare.StandardOutput.ReadToEnd();
                prepare.WaitForExit();
                if (prepare.ExitCode != 0)
                {
                    throw new InvalidOperationException("nudisk21-prepare failed: " + prepare.ExitCode);
                }
            }
        }
    }
}
