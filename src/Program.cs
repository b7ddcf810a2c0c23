/*
 * Command-line tool that registers, unregisters, plugs and opens help collections, and reports
 * installed help versions through its exit code. Main creates a Program, whose ParseCommandLine
 * turns the first argument into a command kind and an argument held in two fields; Run then
 * dispatches on that kind to one handler. Handlers return 0 or a nonzero code, which is often ORed
 * from several tool runs, and any exception is printed and turned into exit code 1. Registering a
 * collection first makes sure the main collection exists, and unregistering one may remove the
 * main collection once it is empty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace ZaltaVia
{
   class Program
   {
      /// <summary>
      /// There is one value per accepted switch; ParseCommandLine sets it and Run switches on it.
      /// </summary>
      enum CommandLineType
      {
         RMain,     // Register main
         UMain,     // Unregister main
         RCol,      // Register collection
         UCol,      // Unregister collection
         RMsdn,     // Register in MSDN
         UMsdn,     // Unregister in MSDN
         View,      // View a specific topic
         ChkMsdn,   // Check if a specific MSDN is installed
         ViewAlt,   // Open an alternate topic
         /// <summary>
         /// Opens a page in a compiled help file, falling back to a browser.
         /// </summary>
         ViewChm
      }

      /// <summary>
      /// Both fields are set only by ParseCommandLine, before Run dispatches. _argument holds the
      /// text after the switch's colon, or null for switches that take no value.
      /// </summary>
      CommandLineType _cl;
      string _argument;

      #region Main
      /// <summary>
      /// The exit code is what the calling process sees: the handler's code on a normal return, or
      /// ErrorCode for any exception, including bad arguments, whose usage text becomes the printed
      /// message.
      /// </summary>
      static int Main(string[] args)
      {
         try
         {
            int result = (new Program()).Run(args);
            Console.WriteLine("Returning {0}", result);
            return result;
         }
         catch (Exception ex)
         {
            Console.WriteLine(ex.Message);
            return Globals.ErrorCode;
         }
      }
      #endregion

      private int Run(string[] args)
      {
         ParseCommandLine(args);

         int result = Globals.SuccessCode;

         // Every enum value has a case here, so result is always a handler's code.
         switch (_cl)
         {
            case CommandLineType.RMain:
               result = RegisterMainCollection();
               break;

            case CommandLineType.UMain:
               result = UnregisterMainCollection();
               break;

            case CommandLineType.RCol:
               result = RegisterCollection();
               break;

            case CommandLineType.UCol:
               result = UnregisterCollection();
               break;

            case CommandLineType.RMsdn:
               result = PlugIntoMSDN(true);
               break;

            case CommandLineType.UMsdn:
               result = PlugIntoMSDN(false);
               break;

            case CommandLineType.View:
               result = ViewHelp();
               break;

            case CommandLineType.ChkMsdn:
               result = CheckMsdn();
               break;

            case CommandLineType.ViewAlt:
               result = ViewAlt();
               break;

            case CommandLineType.ViewChm:
               result = ViewChm();
               break;
         }

         return result;
      }

      #region ParseCommandLine
      private void ParseCommandLine(string[] args)
      {
         Console.WriteLine("Parsing command line...");

         // With no arguments the usage text is thrown, and Main prints it.
         if (args.Length < 1)
            throw new Exception(GetUsage(args));

         string arg = args[0];

         // Switches are matched case-sensitively, and only args[0] is examined, except for
         // /viewalt and /viewchm.
         if (arg == "/rmain")
         {
            _cl = CommandLineType.RMain;
            _argument = null;
         }
         else if (arg == "/umain" || arg == "/sumain")
         {
            // "/sumain" is accepted as another spelling of /umain.
            _cl = CommandLineType.UMain;
            _argument = null;
         }
         else if (arg.StartsWith("/rcol:"))
         {
            _cl = CommandLineType.RCol;
            // Stripping the prefix turns "/rcol:C:\Help\Foo.HxC" into "C:\Help\Foo.HxC"; an empty
            // value after the colon is kept as an empty string.
            _argument = arg.Remove(0, "/rcol:".Length);
         }
         else if (arg.StartsWith("/ucol:"))
         {
            _cl = CommandLineType.UCol;
            _argument = arg.Remove(0, "/ucol:".Length);
         }
         else if (arg == "/rmsdn")
         {
            _cl = CommandLineType.RMsdn;
            _argument = null;
         }
         else if (arg == "/umsdn")
         {
            _cl = CommandLineType.UMsdn;
            _argument = null;
         }
         else if (arg.StartsWith("/view:"))
         {
            _cl = CommandLineType.View;
            _argument = arg.Remove(0, "/view:".Length);
         }
         else if (arg.StartsWith("/chkmsdn:"))
         {
            _cl = CommandLineType.ChkMsdn;
            _argument = arg.Remove(0, "/chkmsdn:".Length);
         }
         else if (arg.StartsWith("/viewalt:"))
         {
            _cl = CommandLineType.ViewAlt;
            _argument = arg.Remove(0, "/viewalt:".Length);
            // The remaining arguments are rejoined with single spaces, so "/viewalt:Resize"
            // followed by "_NET" becomes "Resize _NET", which ViewAlt splits again on spaces.
            for (int i = 1; i < args.Length; ++i)
            {
               _argument += " " + args[i];
            }
         }
         else if (arg.StartsWith("/viewchm:"))
         {
            _cl = CommandLineType.ViewChm;
            _argument = arg.Remove(0, "/viewchm:".Length);
            for (int i = 1; i < args.Length; ++i)
            {
               _argument += " " + args[i];
            }
         }
         else
            throw new Exception(GetUsage(args));
      }

      /// <summary>
      /// Echoes the rejected arguments, then lists eight switches, from /rmain to /chkmsdn.
      /// </summary>
      private static string GetUsage(string[] args)
      {
         StringBuilder sb = new StringBuilder();
         sb.AppendFormat("Invalid command line arguments:{0}", Environment.NewLine);
         for (int i = 0; i < args.Length; i++)
         {
            sb.AppendFormat("{0} ", args[i]);
         }
         sb.AppendLine();
         sb.AppendLine();
         sb.AppendFormat("Command line switches:{0}", Environment.NewLine);
         sb.AppendFormat("/rmain{0}", Environment.NewLine); // Register main collection
         sb.AppendFormat("/umain{0}", Environment.NewLine); // Unregister main collection
         sb.AppendFormat("/rcol:<hxc_file_path>{0}", Environment.NewLine); // Register a collection
         sb.AppendFormat("/ucol:<hxc_file_path>{0}", Environment.NewLine); // Unregister a collection
         sb.AppendFormat("/rmsdn{0}", Environment.NewLine); // Register main collection in MSDN
         sb.AppendFormat("/umsdn{0}", Environment.NewLine); // Unregister main collection in MSDN
         sb.AppendFormat("/view:<namespace>{0}", Environment.NewLine); // Open help viewer and show specified namespace
         sb.AppendFormat("/chkmsdn:<version>{0}", Environment.NewLine); // Check if a specific version of MSDN is installed
         return sb.ToString();
      }
      #endregion

      #region RegisterMainCollection
      /// <returns>Return 0 if successful, !0 if an error occured</returns>
      int RegisterMainCollection()
      {
         Console.WriteLine("Registering main collection...");

         int result = Globals.SuccessCode;
         // All seven main collection files must exist before anything is registered; otherwise
         // CheckAllFilesOk throws.
         String dir = Globals.GetMainLeadtoolsHelpPath();
         String[] collectionFiles = Globals.GetCollectionFiles(dir, Globals.LeadtoolsHelpNS);
         Globals.CheckAllFilesOk(collectionFiles);
         String hxtFile = Path.Combine(dir, "Leadtools.Help.HxT");
         String description;
         // Only the description is used here; the title list is ignored because the main namespace
         // is registered without titles.
         Globals.ReadTitlesAndDescription(hxtFile, out description);

         bool isEmpty;
         // Registration happens only when the namespace is absent, so repeated calls leave an
         // existing registration alone and return success.
         if (!Help.IsNamespaceRegistered(Globals.LeadtoolsHelpNS, out isEmpty))
         {
            // The .HxC path sits beside the .HxT file, with only the extension swapped.
            String hxcFile = Path.ChangeExtension(hxtFile, "HxC");
            result = InnovaHxReg.RegisterNamespace(Globals.LeadtoolsHelpNS, description, hxcFile);
         }

         return result;
      }
      #endregion

      #region UnregisterMainCollection
      /// <returns>Return 0 if successful, !0 if an error occured</returns>
      int UnregisterMainCollection()
      {
         Console.WriteLine("Unregistering main collection...");

         int result = Globals.SuccessCode;

         bool isEmpty;
         // There is nothing to do when the main namespace is not registered, and that counts as
         // success.
         if (!Help.IsNamespaceRegistered(Globals.LeadtoolsHelpNS, out isEmpty))
            return Globals.SuccessCode;

         // The main namespace is removed only once it has no plugged-in sub-collections, titles or
         // filters, so it survives while other collections still hang under it.
         if (isEmpty)
         {
            String dir = Globals.GetMainLeadtoolsHelpPath();
            String hxtFile = Path.Combine(dir, "Leadtools.Help.HxT");
            String description;
            // The description is read again because the unregister command repeats it.
            Globals.ReadTitlesAndDescription(hxtFile, out description);
            String hxcFile = Path.ChangeExtension(hxtFile, "HxC");
            result = InnovaHxReg.UnregisterNamespace(Globals.LeadtoolsHelpNS, description, hxcFile);
         }

         return result;
      }
      #endregion

      #region RegisterCollection
      /// <returns>Return 0 if successful, !0 if an error occured</returns>
      int RegisterCollection()
      {
         string mainHxcFile = _argument;

         Console.WriteLine(String.Format("Registering collection file '{0}'", mainHxcFile));

         // The argument must be an existing .HxC file; its folder and base name define the
         // collection.
         if (!File.Exists(mainHxcFile))
            throw new Exception(String.Format("Could not fine file '{0}'", mainHxcFile));

         // The main namespace must exist before a collection can be plugged into it, so a failure
         // here stops the whole registration.
         int result = RegisterMainCollection();
         if (result != Globals.SuccessCode)
            return result;

         String dir = Path.GetDirectoryName(mainHxcFile);
         // For C:\Help\Foo.HxC, dir is C:\Help and the namespace is Foo.
         String ns = Path.GetFileNameWithoutExtension(mainHxcFile);

         String[] collectionFiles = Globals.GetCollectionFiles(dir, ns);
         Globals.CheckAllFilesOk(collectionFiles);
         String hxtFile = Path.Combine(dir, ns + ".HxT");

         String description;
         String[] titles = Globals.ReadTitlesAndDescription(hxtFile, out description);
         // The steps run in the order namespace, titles, then plug-in. The first nonzero tool exit
         // code stops the rest, leaving the earlier steps registered.
         result = InnovaHxReg.RegisterNamespace(ns, description, mainHxcFile);
         if (result != Globals.SuccessCode)
            return result;

         foreach (String title in titles)
         {
            // A title "Foo_Main" maps to C:\Help\Foo_Main.HxS.
            String titleFile = Path.Combine(dir, title + ".HxS");
            result = InnovaHxReg.RegisterTitle(ns, title, titleFile);
            if (result != Globals.SuccessCode)
               return result;
         }

         // Plugging the collection into the main namespace makes the main namespace non-empty for
         // UnregisterMainCollection.
         result = InnovaHxReg.PlugNamespace(ns, Globals.LeadtoolsHelpNS);

         return result;
      }
      #endregion

      #region UnregisterCollection
      /// <returns>Return 0 if successful, !0 if an error occured</returns>
      int UnregisterCollection()
      {
         string mainHxcFile = _argument;

         Console.WriteLine(String.Format("Unregistering collection file '{0}'", mainHxcFile));

         if (!File.Exists(mainHxcFile))
            throw new Exception(String.Format("Could not fine file '{0}'", mainHxcFile));

         int result = Globals.SuccessCode;

         String dir = Path.GetDirectoryName(mainHxcFile);
         String ns = Path.GetFileNameWithoutExtension(mainHxcFile);

         String[] collectionFiles = Globals.GetCollectionFiles(dir, ns);
         Globals.CheckAllFilesOk(collectionFiles);
         // Undoes RegisterCollection in reverse order: unplug, titles, namespace, then the main
         // collection. Codes are ORed rather than checked, so every step is attempted even after a
         // failure; for example, codes 0, 1, 0 and 2 give 3.
         result |= InnovaHxReg.UnplugNamespace(ns, Globals.LeadtoolsHelpNS);
         String hxtFile = Path.Combine(dir, ns + ".HxT");

         String description;
         String[] titles = Globals.ReadTitlesAndDescription(hxtFile, out description);

         foreach (String title in titles)
         {
            String titleFile = Path.Combine(dir, title + ".HxS");
            result |= InnovaHxReg.UnregisterTitle(ns, title, titleFile);
         }

         result |= InnovaHxReg.UnregisterNamespace(ns, description, mainHxcFile);

         // This runs last because the main namespace can only become empty after this collection
         // has been unplugged.
         result |= UnregisterMainCollection();

         return result;
      }
      #endregion

      #region PlugIntoMSDN
      /// <returns>Return 0 if successful, !0 if an error occured</returns>
      int PlugIntoMSDN(bool plug)
      {
         if (plug)
            Console.WriteLine("Plugging main collection into MSDN");
         else
            Console.WriteLine("Unplugging main collection into MSDN");

         int result = Globals.SuccessCode;

         // Plugging first makes sure the main collection is registered; unplugging leaves it
         // registered.
         if (plug)
         {
            result = RegisterMainCollection();
            if (result != Globals.SuccessCode)
               return result;
         }

         // Each known version is checked through its registry key and handled on its own; a
         // version that is not installed is skipped and does not affect result.
         for (int i = 0; i < Msdn.Versions.Length; i++)
         {
            Console.WriteLine(String.Format("Checking if MSDN '{0}' is installed", Msdn.Versions[i]));
            bool found = MyRegistry.IsSoftwareKeyFound(Msdn.SoftwareKeys[i]);
            if (found)
            {
               if (plug)
               {
                  Console.WriteLine("Found, plugging main collection into this MSDN");
                  // The main namespace is the source, plugged into the namespace at the same index
                  // in Msdn.Namespaces.
                  result |= InnovaHxReg.PlugNamespace(Globals.LeadtoolsHelpNS, Msdn.Namespaces[i]);
               }
               else
               {
                  Console.WriteLine("Found, unplugging main collection into this MSDN");
                  result |= InnovaHxReg.UnplugNamespace(Globals.LeadtoolsHelpNS, Msdn.Namespaces[i]);
               }
            }
            else
               Console.WriteLine("Not found");
         }

         // The result is nonzero if any plug or unplug run failed, and zero when no version was
         // found at all.
         return result;
      }
      #endregion

      #region ViewHelp
      /// <returns>Return 0 if successful, !0 if an error occured</returns>
      int ViewHelp()
      {
         // The argument is either "collection" or "collection,keyword".
         return DExplore.View(_argument);
      }
      #endregion

      #region CheckMsdn
      /// <returns>Return 0 if specified MSDN is installed, !0 if it's not</returns>
      int CheckMsdn()
      {
         int result = Globals.SuccessCode;

         String version = _argument;

         Console.WriteLine("Checking MSDN version: {0}", version);

         int index = -1;
         // The argument must exactly equal a listed version string such as "9.0"; the loop stops
         // at the first match.
         for (int i = 0; i < Msdn.Versions.Length && index == -1; i++)
         {
            if (version == Msdn.Versions[i])
               index = i;
         }

         // An unknown version throws, so Main also returns ErrorCode, and callers cannot tell it
         // apart from a version that is not installed.
         if (index == -1)
            throw new Exception(String.Format("Invalid MSDN version: {0}", version));

         bool found = MyRegistry.IsSoftwareKeyFound(Msdn.SoftwareKeys[index]);
         if (!found)
            result = Globals.ErrorCode;

         return result;
      }
      #endregion

      #region ViewAlt
      /// <returns>Return 0 if successful, !0 if an error occured</returns>
      int ViewAlt()
      {
         int result = Globals.SuccessCode;

         // This page is opened in the browser when the collection cannot be shown; a matching
         // node's AltHref replaces it.
         String href = "http://www.helpvendor.example/support/default.htm";

         String collection = String.Empty;

         #region Read the AltURL xml file

         String arg = _argument;
         // Expects "topic ext"; the second word is a suffix that selects which links file is read.
         String[] args = arg.Split(' ');
         String topic = args[0];
         String ext = args[1];

         try
         {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.XmlResolver = null;
            String file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), @"LEADTOOLS\Help");
            file = Path.Combine(file, Globals.Help2Links);
            // With ext "_NET" the file name Help2Links.xml becomes Help2Links_NET.xml.
            file = file.Replace(".xml", ext + ".xml");
            doc.Load(file);
            System.Xml.XmlNodeList nodes = doc.SelectNodes("//TopicKeyword");
            foreach (System.Xml.XmlNode node in nodes)
            {
               // The first TopicKeyword whose Name equals the topic supplies the collection and
               // the fallback href. Without a match, collection stays empty and href keeps its
               // default.
               if (node.Attributes["Name"].Value == topic)
               {
                  topic = node.Attributes["Name"].Value;
                  collection = node.Attributes["Collection"].Value;
                  href = node.Attributes["AltHref"].Value;
                  break;
               }
            }
         }
         catch (Exception)
         {
            // Any load or lookup failure, including a matching node that lacks one of the
            // attributes, returns ErrorCode and opens nothing.
            return Globals.ErrorCode;
         }
         #endregion

         #region Try to find the MSINFO for the Help Library

         try
         {
            // The viewer is tried only when all main collection files are present; a missing file
            // throws into the browser fallback below.
            String dir = Globals.GetMainLeadtoolsHelpPath();
            String[] collectionFiles = Globals.GetCollectionFiles(dir, Globals.LeadtoolsHelpNS);
            Globals.CheckAllFilesOk(collectionFiles);

            result = DExplore.ViewTopicFromKeyword(collection, topic);
         }
         catch (Exception)
         {
            #region Launch the alternate HTML page

            // This is reached when the main collection files or the viewer are missing. result
            // stays SuccessCode, and a failure to start the browser propagates to Main.
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = "iexplore.exe";
            startInfo.Arguments = String.Format("-nohome {0}", href);
            startInfo.UseShellExecute = true;
            Process.Start(startInfo);

            #endregion
         }
         #endregion

         return result;
      }
      #endregion

      #region ViewChm
      /// <returns>Return 0 if successful, !0 if an error occured</returns>
      int ViewChm()
      {
         int result = Globals.SuccessCode;

         try
         {
            // Expects four space-separated words: chm file name, page url, fallback href and
            // version. Fewer words throw into the catch and return ErrorCode, so none of the
            // values may contain spaces.
            string[] args = _argument.Split(' ');
            string chmfile = args[0];
            string url = args[1];
            string href = args[2];
            string version = args[3];
            string installRoot = string.Empty;

            string searchfile = string.Empty;
            // The version fills both placeholders of each key name. Six product keys are tried in
            // order, and the first one that opens supplies the install root.
            Microsoft.Win32.RegistryKey rk = MyRegistry.OpenSoftwareKey(string.Format(@"LEAD Technologies, Inc.\{0}\LEADTOOLS Main EVAL {0}", version));
            if (rk == null)
               rk = MyRegistry.OpenSoftwareKey(string.Format(@"LEAD Technologies, Inc.\{0}\LEADTOOLS Imaging Pro {0}", version));
            if (rk == null)
               rk = MyRegistry.OpenSoftwareKey(string.Format(@"LEAD Technologies, Inc.\{0}\LEADTOOLS Document Imaging {0}", version));
            if (rk == null)
               rk = MyRegistry.OpenSoftwareKey(string.Format(@"LEAD Technologies, Inc.\{0}\LEADTOOLS Medical Imaging {0}", version));
            if (rk == null)
               rk = MyRegistry.OpenSoftwareKey(string.Format(@"LEAD Technologies, Inc.\{0}\LEADTOOLS C DLL {0}", version));
            if (rk == null)
               rk = MyRegistry.OpenSoftwareKey(string.Format(@"LEAD Technologies, Inc.\{0}\LEADTOOLS Class Library {0}", version));
            if (rk != null)
            {
               // A key without RootDir makes GetValue return null and ToString throw, which ends
               // in ErrorCode.
               installRoot = rk.GetValue("RootDir").ToString();
               rk.Close();
               // For a RootDir of C:\Root and Foo.chm this gives C:\Root\Help\Foo.chm, and HH then
               // runs with C:\Root as its working directory.
               searchfile = Path.Combine(installRoot, "Help");
               searchfile = Path.Combine(searchfile, chmfile);
            }
            // searchfile stays empty when no key was found, so both a missing key and a missing
            // file lead to the browser.
            if (searchfile.Length > 0 && File.Exists(searchfile))
            {
               result = HH.View(searchfile, installRoot, url);
            }
            else
            {
               ProcessStartInfo startInfo = new ProcessStartInfo();
               startInfo.FileName = "iexplore.exe";
               startInfo.Arguments = String.Format("-nohome {0}", href);
               startInfo.UseShellExecute = true;
               Process.Start(startInfo);
            }
         }
         catch
         {
            // Any failure in this method, including a browser that fails to start, returns
            // ErrorCode instead of reaching Main.
            return Globals.ErrorCode;
         }
      
         return result;
      }
      #endregion
   }
}
