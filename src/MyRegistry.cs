/*
 * Opens a software registry key by trying HKLM Wow6432Node, then HKLM SOFTWARE, then HKCU
 * SOFTWARE, and returns the first key found or null. The caller owns a returned key and must close
 * it, as IsSoftwareKeyFound does.
 */
using Microsoft.Win32;

namespace ZaltaVia
{
   static class MyRegistry
   {
      public static RegistryKey OpenSoftwareKey(string keyName)
      {
         RegistryKey rk;

         rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\" + keyName);

         if (rk == null)
         {
            rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\" + keyName);
            if (rk == null)
               rk = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\" + keyName);
         }

         return rk;
      }

      public static bool IsSoftwareKeyFound(string name)
      {
         RegistryKey rk = OpenSoftwareKey(name);

         if (rk != null)
         {
            rk.Close();
            return true;
         }

         return false;
      }
   }
}
