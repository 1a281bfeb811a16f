/*
 * Closes the running GalmeNex process, runs an installer named in data.dat in the user's Documents
 * setup folder, waits for it to finish, then starts GalmeNex again from a fixed Program Files
 * (x86) path. Each step that fails prints a message and ends the process with Environment.Exit(1),
 * so later steps never run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace appUpdater_console {
    internal class Program {
        static void Main(string[] args) {
            Console.WriteLine("GalmeNex updater running." +
                Assembly.GetExecutingAssembly().GetName().Version + "\n\n");
            Console.WriteLine("Data folder path:" +
                Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) +
                "\\GalmeNex\\setup\\");

            Process[] processes = null;
            try {
                processes = Process.GetProcessesByName("GalmeNex");
                if (processes.Length == 0) {
                    Console.WriteLine("GalmeNex not running. Updater closed.");
                    // With nothing to close the updater stops here, so the installer is never
                    // started.
                    Environment.Exit(1);

                }

                // Only the first matching process is killed; every returned Process object is
                // still disposed below.
                Process galmeNex = processes[0];
                if (!galmeNex.HasExited) {
                    galmeNex.Kill();
                }
            } finally {
                if (processes != null) {
                    foreach (Process p in processes) {
                        p.Dispose();
                    }
                }
            }

            Thread.Sleep(1000);  // para não concorrer com a aplicação principal pelos acessos a ficheiro

            ProcessStartInfo processInfo = new ProcessStartInfo();
            // Both slots start empty, and ReadLine gives null on a short file, so the check after
            // the block catches a file with fewer than two lines.
            string[] applicationData = { "", "" };
            try {
                string dataPath = Environment.GetFolderPath(
                    Environment.SpecialFolder.MyDocuments) +
                    "\\GalmeNex\\setup\\data.dat";
                if (!File.Exists(dataPath)) {
                    Console.WriteLine("Error: data.dat file does not exists. Updater finished. \n\n");
                    Environment.Exit(1);
                }
                using (StreamReader reader = File.OpenText(dataPath)) {
                    for (int i = 0; i < 2; i++) {
                        applicationData[i] = reader.ReadLine();
                    }
                }

            } catch {
                Console.WriteLine("Error opeining data.dat. Updater finished. \n\n");
                Environment.Exit(1);
            }

            // Only the first line is used below; the second just has to be present and non-empty.
            if (string.IsNullOrEmpty(applicationData[0]) || string.IsNullOrEmpty(applicationData[1])) {
                Console.WriteLine("Error: data.dat corrupted. Updater finished. \n\n");
                Environment.Exit(1);
            }

            Console.WriteLine("Running installer.\n\n");
            // The first line is a file name relative to the setup folder, so "setup.exe" resolves
            // to Documents\GalmeNex\setup\setup.exe.
            string filePath = Environment.GetFolderPath(
                Environment.SpecialFolder.MyDocuments) +
                "\\GalmeNex\\setup\\" + applicationData[0];
            try {
                processInfo.FileName = filePath;
                Process appinstall = Process.Start(processInfo);
                try {
                    // WaitForInputIdle throws InvalidOperationException for a process without a
                    // graphical interface; it is ignored so WaitForExit still blocks until the
                    // installer ends.
                    appinstall.WaitForInputIdle();
                } catch (InvalidOperationException) {
                }
                appinstall.WaitForExit();
            } catch {
                Console.WriteLine("Error running installer. Updater finished. \n\n");
                Environment.Exit(1);
            }

            Console.WriteLine("Launching GalmeNex again.\n\n");
            // The restarted path is fixed here, not read from data.dat, and the updater does not
            // wait for it.
            Process.Start(Environment.GetFolderPath(
                Environment.SpecialFolder.ProgramFilesX86) +
                "\\JaldaRen\\GalmeNex\\GalmeNex.exe");

            Environment.Exit(1);
        }
    }
}
