/*
 * Shared constants and helpers for locating a help collection's files and reading its table of
 * contents. GetCollectionFiles builds the expected file set for a namespace, CheckAllFilesOk
 * throws if any of them is missing, and ReadTitlesAndDescription reads the plug-in title and the
 * TOC title ids from the .HxT file. Callers run them in that order before registering anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ZaltaVia
{
   static class Globals
   {
      /// <summary>
      /// These are the exit codes returned by Main; some callers OR several codes together, so any
      /// nonzero result means failure.
      /// </summary>
      public const int SuccessCode = 0;
      public const int ErrorCode = 1;
      public const string LeadtoolsHelpNS = "Leadtools.Help";
      public const string Help2Links = "Help2Links.xml";

      /// <summary>
      /// Builds a path under the machine's common program files folder; it does not check that the
      /// folder exists.
      /// </summary>
      public static string GetMainLeadtoolsHelpPath()
      {
         string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
         path = Path.Combine(path, @"LEADTOOLS\Help");
         return path;
      }

      /// <summary>
      /// For ns "Foo" it returns seven paths in path: Foo.HxA, Foo.HxC, Foo.HxT, Foo_A.HxK,
      /// Foo_F.HxK, Foo_K.HxK and Foo_NamedURLIndex.HxK.
      /// </summary>
      public static string[] GetCollectionFiles(string path, string ns)
      {
         List<string> files = new List<string>();

         files.Add(Path.Combine(path, String.Format("{0}.HxA", ns)));
         files.Add(Path.Combine(path, String.Format("{0}.HxC", ns)));
         files.Add(Path.Combine(path, String.Format("{0}.HxT", ns)));
         files.Add(Path.Combine(path, String.Format("{0}_A.HxK", ns)));
         files.Add(Path.Combine(path, String.Format("{0}_F.HxK", ns)));
         files.Add(Path.Combine(path, String.Format("{0}_K.HxK", ns)));
         files.Add(Path.Combine(path, String.Format("{0}_NamedURLIndex.HxK", ns)));

         return files.ToArray();
      }

      public static void CheckAllFilesOk(string[] files)
      {
         // The first entry is the .HxA file, so its name without extension is the namespace, for
         // example "Foo".
         String name = Path.GetFileNameWithoutExtension(files[0]);
         Console.WriteLine(String.Format("Checking collection files for '{0}'...", name));

         foreach (String file in files)
         {
            if (!File.Exists(file))
               throw new Exception(String.Format("Could not find file '{0}'", file));
         }
      }

      public static string[] ReadTitlesAndDescription(string hxtFileName, out String description)
      {
         Console.WriteLine(String.Format("Reading titles and description from '{0}'", hxtFileName));

         description = null;

         System.Xml.XPath.XPathDocument docNav;
         using (XmlTextReader reader = new XmlTextReader(hxtFileName))
         {
            // With no resolver, external entities or DTDs that the file references are not
            // fetched.
            reader.XmlResolver = null;
            docNav = new System.Xml.XPath.XPathDocument(reader);
         }
         System.Xml.XPath.XPathNavigator nav = docNav.CreateNavigator();
         nav = nav.SelectSingleNode("HelpTOC");
         if (nav == null)
            throw new Exception(String.Format("Could not read HelpTOC for file '{0}'", hxtFileName));

         // The root HelpTOC's PluginTitle becomes the registration description; a missing or empty
         // value is fatal.
         description = nav.GetAttribute("PluginTitle", nav.NamespaceURI);
         if (String.IsNullOrEmpty(description))
            throw new Exception(String.Format("Could not read PluginTitle for file '{0}'", hxtFileName));

         List<string> titles = new List<string>();

         // Only direct TOC children of the root are read. Each non-empty Url is later used both as
         // a title id and as the base name of its .HxS file.
         System.Xml.XPath.XPathNodeIterator it = nav.Select("HelpTOCNode[@NodeType='TOC']");
         foreach (System.Xml.XPath.XPathNavigator child in it)
         {
            String url = child.GetAttribute("Url", child.NamespaceURI);
            if (!String.IsNullOrEmpty(url))
               titles.Add(url);
         }

         Console.WriteLine(String.Format("Description: {0}, Number of titles: {1}", description, titles.Count));

         return titles.ToArray();
      }
   }
}
