// Stand-in for the help registration tool InnovaHxReg.exe: registers or unregisters (/R, /U) a
// namespace (/N), a title (/T) or a plug-in (/P) in the store that the MSHelpServices replacement reads.
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using MSHelpServices;

namespace InnovaHxReg
{
   class Program
   {
      static readonly string[] Flags = { "/R", "/U", "/N", "/T", "/P", "/Q" };
      static readonly string[] Names = { "Namespace", "Description", "Collection", "id", "langid", "helpfile", "ProductNamespace", "ProductHxt", "Hxt" };

      Dictionary<string, string> _values = new Dictionary<string, string>();
      List<string> _flags = new List<string>();

      /// <summary>
      /// Returns 0 when the work is done; any error is printed and returns 1.
      /// </summary>
      static int Main(string[] args)
      {
         try
         {
            (new Program()).Run(args);
            return 0;
         }
         catch (Exception ex)
         {
            Console.WriteLine(String.Format("InnovaHxReg: {0}", ex.Message));
            return 1;
         }
      }

      void Run(string[] args)
      {
         foreach (string arg in args)
         {
            int colon = arg.IndexOf(':');
            if (Array.IndexOf(Flags, arg) >= 0)
               _flags.Add(arg);
            else if (colon > 0 && Array.IndexOf(Names, arg.Substring(1, colon - 1)) >= 0)
               _values[arg.Substring(1, colon - 1)] = arg.Substring(colon + 1);
            else
               throw new Exception(String.Format("Unknown switch '{0}'", arg));
         }

         bool register = _flags.Contains("/R");
         if (register == _flags.Contains("/U"))
            throw new Exception("Give one of /R and /U");

         string ns = Value("Namespace");
         if (_flags.Contains("/N"))
         {
            if (register)
            {
               Say(String.Format("Registering namespace '{0}'", ns));
               using (RegistryKey key = HxRegStore.CreateNamespace(ns))
               {
                  key.SetValue("Description", Value("Description"));
                  key.SetValue("Collection", Value("Collection"));
               }
            }
            else
            {
               Say(String.Format("Unregistering namespace '{0}'", ns));
               HxRegStore.DeleteNamespace(ns);
            }
         }
         else if (_flags.Contains("/T"))
         {
            string id = Value("id");
            Say(String.Format("{0} title '{1}' in namespace '{2}'", register ? "Registering" : "Unregistering", id, ns));
            SetEntry(ns, HxRegStore.Titles, id, register ? new string[] { Value("langid"), Value("helpfile") } : null);
         }
         else if (_flags.Contains("/P"))
         {
            string product = Value("ProductNamespace");
            HxRegStore.OpenNamespace(ns, false).Close();
            Say(String.Format("{0} namespace '{1}' in '{2}'", register ? "Plugging" : "Unplugging", ns, product));
            SetEntry(product, HxRegStore.PlugIns, ns, register ? new string[] { Value("Hxt"), Value("ProductHxt") } : null);
         }
         else
            throw new Exception("Give one of /N, /T and /P");
      }

      /// <summary>
      /// Sets an entry of a registered namespace's list, or deletes it when data is null.
      /// </summary>
      void SetEntry(string ns, string list, string name, string[] data)
      {
         using (RegistryKey key = HxRegStore.OpenNamespace(ns, true))
         using (RegistryKey listKey = key.CreateSubKey(list))
         {
            if (data != null)
               listKey.SetValue(name, data);
            else
               listKey.DeleteValue(name);
         }
      }

      string Value(string name)
      {
         string value;
         if (!_values.TryGetValue(name, out value))
            throw new Exception(String.Format("Missing /{0}:", name));
         return value;
      }

      void Say(string text)
      {
         if (!_flags.Contains("/Q"))
            Console.WriteLine(text);
      }
   }
}
