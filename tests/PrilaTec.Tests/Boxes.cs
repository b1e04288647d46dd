using System;
using System.Diagnostics;
using System.IO;
using PrilaTec.DLLControls;

namespace PrilaTec.Tests
{
    /// <summary>
    /// Plugs boxes made by stubs/make_box.sh into a fresh BOXES folder (CALSAZA_BOXES).
    /// </summary>
    public static class Boxes
    {
        public static string Root { get; private set; }

        public static void Fresh()
        {
            ManagerDb.Fresh();
            if (Root != null) Directory.Delete(Root, true);
            Root = Path.Combine(Path.GetTempPath(), "boxes-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            Environment.SetEnvironmentVariable("CALSAZA_BOXES", Root);
            CalsazaDLLMethod.GetRemoveableDisk();
        }

        /// <summary>
        /// Makes the box, lets a scan see it and, with open, copies its database to temp/ as the
        /// program's plug-in check does.
        /// </summary>
        public static void Plug(char letter, string serial, bool open = true, int capacityMb = 0)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "make_box.sh"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            var start = new ProcessStartInfo("bash", string.Format("\"{0}\" {1} {2} {3}", Path.Combine(dir, "stubs", "make_box.sh"), letter, serial, capacityMb > 0 ? capacityMb.ToString() : ""))
            {
                UseShellExecute = false,
            };
            using (var process = Process.Start(start))
            {
                process.WaitForExit();
                if (process.ExitCode != 0) throw new InvalidOperationException("make_box.sh failed");
            }
            CalsazaDLLMethod.GetRemoveableDisk();
            if (open) CalsazaLicence.CheckActiveState(letter, serial);
        }

        public static string Hidden(char letter, string name)
        {
            return Path.Combine(Root, letter.ToString(), "hidden", name);
        }
    }
}
