/*
 * Launches the help viewer dexplore.exe on a collection, optionally at a keyword topic, and
 * returns without waiting for it. View splits a combined "collection,keyword" argument and passes
 * both parts to ViewTopicFromKeyword, which finds the viewer under the common program files
 * folder, builds its command line and starts it.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace ZaltaVia
{
   static class DExplore
   {
      public static int View(string ns)
      {
         // For "Foo,Resize" the collection is "Foo" and the keyword "Resize"; any text after a
         // second comma is dropped.
         if (ns.Contains(","))
         {
            string[] args = ns.Split(',');
            return DExplore.ViewTopicFromKeyword(args[0], args[1]);
         }
         return DExplore.ViewTopicFromKeyword(ns, string.Empty);
      }

      public static int ViewTopicFromKeyword(string collection, string keyword)
      {
         String rootHelp = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), "Microsoft Shared");

         // The Help 9 folder is checked before Help 8, so the first existing copy wins; if neither
         // exists, an exception ends the call.
         string file = Path.Combine(rootHelp, @"Help 9\dexplore.exe");
         Console.WriteLine(String.Format("Checking '{0}'", file));
         if (File.Exists(file))
         {
            Console.WriteLine("Found");
         }
         else
         {
            file = Path.Combine(rootHelp, @"Help 8\dexplore.exe");
            Console.WriteLine(String.Format("Checking '{0}'", file));
            if (File.Exists(file))
            {
               Console.WriteLine("Found");
            }
            else
               file = null;
         }

         if (file == null)
            throw new Exception("Could not find dexplore.exe on this machine!");

         string args;
         if (keyword.Length > 0)
         {
            // Quoting keeps a keyword with spaces as one argument, so Image Processing is passed
            // as "Image Processing".
            if (keyword.Contains(" "))
            {
               keyword = String.Format(@"""{0}""", keyword);
            }
            args = String.Format(@"/helpcol ms-help://{0} /LaunchFKeywordTopic {1}", collection, keyword);
         }
         else
         {
            // An empty keyword opens the collection's default page instead of a keyword topic.
            args = String.Format(@"/helpcol ms-help://{0} /LaunchNamedUrlTopic DefaultPage", collection);
         }

         ProcessStartInfo startInfo = new ProcessStartInfo();
         startInfo.FileName = file;
         startInfo.Arguments = args;
         startInfo.WorkingDirectory = Path.GetDirectoryName(file);
         startInfo.UseShellExecute = false;
         startInfo.CreateNoWindow = true;

         Process.Start(startInfo);

         // Success is reported as soon as the process starts; the viewer's own exit code is never
         // read.
         return Globals.SuccessCode;
      }
   }
}
