// Stand-in: the store of Help 2 registrations that the InnovaHxReg.exe stand-in writes and the
// MSHelpServices replacement reads, under HKEY_CURRENT_USER\Software\HxReg\Namespaces.
using System;
using Microsoft.Win32;

namespace MSHelpServices
{
   /// <summary>
   /// One key per namespace, with its Name, Description and Collection values, a Titles key (a value
   /// per title id) and a PlugIns key (a value per namespace plugged into it). Key names may come back
   /// in another case, so a namespace's name is read from its Name value.
   /// </summary>
   static class HxRegStore
   {
      public const string Titles = "Titles";
      public const string PlugIns = "PlugIns";
      public const string Filters = "Filters";
      const string RootKey = @"Software\HxReg\Namespaces";

      public static string[] GetNamespaces()
      {
         using (RegistryKey root = Registry.CurrentUser.CreateSubKey(RootKey))
         {
            string[] names = root.GetSubKeyNames();
            for (int i = 0; i < names.Length; i++)
            {
               using (RegistryKey key = root.OpenSubKey(names[i]))
                  names[i] = (string)key.GetValue("Name");
            }
            return names;
         }
      }

      /// <summary>
      /// Throws when ns is not registered; the caller closes the key.
      /// </summary>
      public static RegistryKey OpenNamespace(string ns, bool writable)
      {
         RegistryKey key = Registry.CurrentUser.OpenSubKey(RootKey + @"\" + ns, writable);
         if (key == null)
            throw new Exception(String.Format("Namespace '{0}' is not registered", ns));
         return key;
      }

      public static RegistryKey CreateNamespace(string ns)
      {
         RegistryKey key = Registry.CurrentUser.CreateSubKey(RootKey + @"\" + ns);
         key.SetValue("Name", ns);
         return key;
      }

      public static void DeleteNamespace(string ns)
      {
         OpenNamespace(ns, false).Close();
         Registry.CurrentUser.DeleteSubKeyTree(RootKey + @"\" + ns);
      }

      /// <summary>
      /// Counts the entries of one of the namespace's lists: Titles, PlugIns or Filters.
      /// </summary>
      public static int Count(string ns, string list)
      {
         using (RegistryKey key = OpenNamespace(ns, false))
         using (RegistryKey listKey = key.OpenSubKey(list))
            return listKey == null ? 0 : listKey.ValueCount;
      }
   }
}
