/*
 * These are three parallel tables: index i in Versions matches SoftwareKeys[i] and Namespaces[i],
 * so their lengths must agree.
 */
namespace ZaltaVia
{
   static class Msdn
   {
      public static string[] SoftwareKeys = { @"Microsoft\MSDN\8.0", @"Microsoft\MSDN\9.0" };
      public static string[] Versions = { "8.0", "9.0" };
      public static string[] Namespaces = { "MS.VSIPCC.v80", "MS.VSIPCC.v90" };
   }
}
