using System;
using System.Diagnostics;
using System.IO;

namespace ZaltaVia.Tests
{
   /// <summary>
   /// A folder of its own standing for the Windows machine: cpf/ is its Common Program Files folder
   /// and home/ the HOME, and so the registry, of every program it runs.
   /// </summary>
   class Machine : IDisposable
   {
      public static readonly string Top = FindTop(AppDomain.CurrentDomain.BaseDirectory);

      public readonly string Root = Path.Combine(Path.GetTempPath(), "zaltavia-" + Guid.NewGuid().ToString("N"));
      public string Output;

      public string HelpDir
      {
         get { return Path.Combine(Root, "cpf", "LEADTOOLS", "Help"); }
      }

      /// <summary>
      /// The output without the program's last line, which may come amid what a viewer it started
      /// printed.
      /// </summary>
      public string Viewed
      {
         get { return Output.Replace("Returning 0\n", String.Empty); }
      }

      /// <summary>
      /// What a viewer stand-in prints: its name, its working directory and each argument.
      /// </summary>
      public static string Viewer(params string[] lines)
      {
         return String.Join("\n", lines) + "\n";
      }

      static string FindTop(string dir)
      {
         return File.Exists(Path.Combine(dir, "stubs", "run")) ? dir : FindTop(Path.GetDirectoryName(dir.TrimEnd('/')));
      }

      /// <summary>
      /// Runs the program through stubs/run and returns its exit code; Output holds all it printed,
      /// the viewers' lines included.
      /// </summary>
      public int Run(params string[] args)
      {
         return Start(Path.Combine(Top, "stubs", "run"), args);
      }

      /// <summary>
      /// Runs the registration tool stand-in, as another product's setup would.
      /// </summary>
      public int Tool(params string[] args)
      {
         string[] all = new string[args.Length + 1];
         all[0] = Path.Combine(Top, "stubs", "InnovaHxReg", "bin", "Debug", "net48", "InnovaHxReg.exe");
         args.CopyTo(all, 1);
         return Start("mono", all);
      }

      int Start(string file, string[] args)
      {
         Directory.CreateDirectory(HelpDir);
         ProcessStartInfo startInfo = new ProcessStartInfo();
         startInfo.FileName = file;
         startInfo.Arguments = String.Join(" ", Array.ConvertAll(args, a => a.Contains(" ") ? String.Format("\"{0}\"", a) : a));
         startInfo.UseShellExecute = false;
         startInfo.RedirectStandardOutput = true;
         startInfo.EnvironmentVariables["HOME"] = Path.Combine(Root, "home");
         startInfo.EnvironmentVariables["CommonProgramFiles"] = Path.Combine(Root, "cpf");
         using (Process p = Process.Start(startInfo))
         {
            Output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return p.ExitCode;
         }
      }

      /// <summary>
      /// Writes the seven files of collection ns into dir; its HxT has two TOC nodes with a Url,
      /// ns_A and ns_B, beside a TOC node without one and a node of another type.
      /// </summary>
      public string WriteCollection(string dir, string ns)
      {
         Directory.CreateDirectory(dir);
         foreach (string suffix in new string[] { ".HxA", ".HxC", "_A.HxK", "_F.HxK", "_K.HxK", "_NamedURLIndex.HxK" })
            File.WriteAllText(Path.Combine(dir, ns + suffix), "<HelpCollection/>");
         File.WriteAllText(Path.Combine(dir, ns + ".HxT"), String.Format(
            "<HelpTOC PluginTitle=\"{0} Help\"><HelpTOCNode NodeType=\"TOC\" Url=\"{0}_A\"/><HelpTOCNode NodeType=\"TOC\" Url=\"{0}_B\"/>" +
            "<HelpTOCNode NodeType=\"TOC\"/><HelpTOCNode NodeType=\"Regular\" Url=\"{0}_C\"/></HelpTOC>", ns));
         return Path.Combine(dir, ns + ".HxC");
      }

      /// <summary>
      /// The folder of a key under HKEY_CURRENT_USER\Software, e.g. @"Microsoft\MSDN\9.0".
      /// </summary>
      public string Key(string name)
      {
         return Path.Combine(Root, "home", ".mono", "registry", "CurrentUser", "software", name.ToLowerInvariant().Replace('\\', '/'));
      }

      public void SetKey(string name, string rootDir)
      {
         Directory.CreateDirectory(Key(name));
         if (rootDir != null)
            File.WriteAllText(Path.Combine(Key(name), "values.xml"), String.Format("<values><value name=\"RootDir\" type=\"string\">{0}</value></values>", rootDir));
      }

      public bool Registered(string ns)
      {
         return Directory.Exists(Key(@"HxReg\Namespaces\" + ns));
      }

      /// <summary>
      /// The stored values of a registered namespace's list, Titles or PlugIns.
      /// </summary>
      public string List(string ns, string list)
      {
         string file = Path.Combine(Key(String.Format(@"HxReg\Namespaces\{0}\{1}", ns, list)), "values.xml");
         return File.Exists(file) ? File.ReadAllText(file) : String.Empty;
      }

      public void Dispose()
      {
         Directory.Delete(Root, true);
      }
   }
}
