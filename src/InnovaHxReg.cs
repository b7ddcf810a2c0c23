/*
 * Wraps the InnovaHxReg.exe command-line tool for registering and unregistering help namespaces
 * and titles, and for plugging one namespace into another. Each public method logs, builds a
 * switch string and calls Run, which starts the tool from the main help folder, waits for it and
 * returns its exit code, so calls run strictly one after another. The register and unregister
 * variants differ only in /R versus /U.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace ZaltaVia
{
   class InnovaHxReg
   {
      /// <summary>
      /// The field is public and writable, and Run reads it on every call, so changing it redirects
      /// all later tool runs.
      /// </summary>
      public static string ExeName = "InnovaHxReg.exe";

      public static int RegisterNamespace(string ns, string description, string collection)
      {
         Console.WriteLine(String.Format("Registering namespace: Namespace: {0}, Description: {1}, Collection: {2}", ns, description, collection));
         // The tool runs in the collection file's folder, but the full path is still passed,
         // quoted so that spaces survive.
         String directory = Path.GetDirectoryName(collection);
         String arguments = String.Format("/R /N /Q /Namespace:{0} /Description:\"{1}\" /Collection:\"{2}\"", ns, description, collection);
         return Run(arguments, directory);
      }

      public static int UnregisterNamespace(string ns, string description, string collection)
      {
         Console.WriteLine(String.Format("Unregistering namespace. Namespace: {0}, Description: {1}, Collection: {2}", ns, description, collection));
         String directory = Path.GetDirectoryName(collection);
         String arguments = String.Format("/U /N /Q /Namespace:{0} /Description:\"{1}\" /Collection:\"{2}\"", ns, description, collection);
         return Run(arguments, directory);
      }

      public static int RegisterTitle(string ns, string title, string titleFile)
      {
         Console.WriteLine(String.Format("Registering title. Namespace: {0}, Title: {1}, File: {2}", ns, title, titleFile));
         String directory = Path.GetDirectoryName(titleFile);
         // Titles are always registered with language id 1033; the title string is the /id value
         // and also part of the help file path the caller built.
         String arguments = String.Format("/R /T /Q /Namespace:{0} /id:\"{1}\" /langid:1033 /helpfile:\"{2}\"", ns, title, titleFile);
         return Run(arguments, directory);
      }

      public static int UnregisterTitle(string ns, string title, string titleFile)
      {
         Console.WriteLine(String.Format("Unregistering title. Namespace: {0}, Title: {1}, File: {2}", ns, title, titleFile));
         String directory = Path.GetDirectoryName(titleFile);
         String arguments = String.Format("/U /T /Q /Namespace:{0} /id:\"{1}\" /langid:1033 /helpfile:\"{2}\"", ns, title, titleFile);
         return Run(arguments, directory);
      }

      public static int PlugNamespace(string src, string dest)
      {
         Console.WriteLine(String.Format("Plug in namespace. Source: {0}, Destination: {1}", src, dest));
         // The order matters: dest fills /ProductNamespace and src fills /Namespace, so src is
         // plugged into dest, for example a collection into the main namespace.
         String arguments = String.Format("/R /P /Q /ProductNamespace:{0} /ProductHxt:_DEFAULT /Namespace:{1} /Hxt:_DEFAULT", dest, src);
         return Run(arguments, null);
      }

      public static int UnplugNamespace(string src, string dest)
      {
         Console.WriteLine(String.Format("Unplug in namespace. Source: {0}, Destination: {1}", src, dest));
         String arguments = String.Format("/U /P /Q /ProductNamespace:{0} /ProductHxt:_DEFAULT /Namespace:{1} /Hxt:_DEFAULT", dest, src);
         return Run(arguments, null);
      }

      /// <summary>
      /// A null directory leaves the working directory unset, so plug calls run in this process's
      /// current directory. Process.Start throws if the tool is missing, and Main turns that into
      /// the error exit code.
      /// </summary>
      private static int Run(String arguments, String directory)
      {
         String mainLeadtoolsHelpPath = Globals.GetMainLeadtoolsHelpPath();
         mainLeadtoolsHelpPath = Path.Combine(mainLeadtoolsHelpPath, InnovaHxReg.ExeName);

         ProcessStartInfo startInfo = new ProcessStartInfo();
         startInfo.FileName = mainLeadtoolsHelpPath;
         startInfo.Arguments = arguments;
         if (directory != null)
            startInfo.WorkingDirectory = directory;
         startInfo.UseShellExecute = false;
         startInfo.CreateNoWindow = true;

         using (Process p = Process.Start(startInfo))
         {
            // Waiting keeps the registration steps sequential and lets callers stop on the first
            // nonzero exit code.
            p.WaitForExit();

            return p.ExitCode;
         }
      }
   }
}
