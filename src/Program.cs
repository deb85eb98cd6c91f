using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Diagnostics;
using System.Reflection;
using System.IO;

namespace ServiceInstUtil {
   class Program {
      static void Main(string[] args) {      
         // Only "/i" or "/u" as the first argument does anything, and any other input exits
         // silently. The switch is passed straight to InstallUtil, so "/i" installs and "/u"
         // uninstalls.
         if (args.Length != 0 && (args[0] == "/i" || args[0] == "/u")) {
            install(args[0]);
         }         
      }
      static void install(string arg) {
         // InstallUtil is taken from the running runtime's directory.
         string runtimeDir = RuntimeEnvironment.GetRuntimeDirectory();
         string assemblyLocation = Assembly.GetExecutingAssembly().Location;
         // The working directory is set to a W7CallerIDService subfolder next to this executable,
         // so the relative exe and log names in the arguments resolve there.
         assemblyLocation = Path.GetDirectoryName(assemblyLocation);

         // https://docs.microsoft.com/en-us/dotnet/framework/windows-services/how-to-install-and-uninstall-services

         Environment.CurrentDirectory = assemblyLocation + "\\W7CallerIDService";

         string installArgs = arg + " W7CallerIDService.exe /LogFile=W7CallerIDService.log";

         WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
         bool hasAdministrativeRight = principal.IsInRole(WindowsBuiltInRole.Administrator);
         try {  
            // Install / Uninstall W7 Caller ID Service.
            var startinfo = new ProcessStartInfo(Path.Combine(runtimeDir, "InstallUtil"), installArgs);
            // "runas" asks the shell to start the tool elevated, and it works only with
            // UseShellExecute set to true below.
            startinfo.Verb = "runas";
            startinfo.CreateNoWindow = true;
            startinfo.WindowStyle = ProcessWindowStyle.Hidden;
            startinfo.UseShellExecute = true;
            // Waiting here makes the install finish before recovery options are set.
            Process.Start(startinfo).WaitForExit();

            // After an install, sc sets the service to restart immediately on each of its first
            // three failures.
            if (arg == "/i") {
               // Install optional service recovery options (https://support.microsoft.com/en-us/help/817322/-error-1053-the-service-did-not-respond-to-the-start-or-control-requ).
               startinfo = new ProcessStartInfo("sc", "failure \"W7 Caller ID Service\" reset= 0 actions= restart/0/restart/0/restart/0");
               startinfo.Verb = "runas";
               startinfo.CreateNoWindow = true;
               startinfo.WindowStyle = ProcessWindowStyle.Hidden;
               startinfo.UseShellExecute = true;
               Process.Start(startinfo).WaitForExit();
            }
         } catch {
         }
      }
   }
}
