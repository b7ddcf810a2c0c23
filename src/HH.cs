/*
 * Opens a page inside a compiled help file by passing HH.exe an argument such as
 * "mk:@MSITStore:C:\App\Help\Foo.chm::intro.htm", and returns success without waiting; shell
 * execution lets the system locate HH.exe.
 */
using System;
using System.Diagnostics;

namespace ZaltaVia
{
   static class HH
   {
      public static int View(string chmfile, string workdir, string url)
      {
         ProcessStartInfo startInfo = new ProcessStartInfo();
         startInfo.FileName = "HH.exe";
         startInfo.Arguments = String.Format("mk:@MSITStore:{0}::{1}", chmfile, url);
         startInfo.UseShellExecute = true;
         startInfo.CreateNoWindow = false;
         startInfo.WorkingDirectory = workdir;
         Process.Start(startInfo);

         return Globals.SuccessCode;
      }
   }
}
