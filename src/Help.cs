/*
 * Queries the help namespace registry through MSHelpServices to tell whether a namespace is
 * registered and whether it still holds any sub-collections, titles or filters. Callers use the
 * empty flag to decide whether the namespace may be removed.
 */
using System;
using MSHelpServices;

namespace ZaltaVia
{
   static class Help
   {
      public static bool IsNamespaceRegistered(string ns, out bool isEmpty)
      {
         Console.WriteLine(String.Format("Checking if namespace '{0}' is registered", ns));

         // This stays true when the namespace is not found, so callers must check the return value
         // first.
         isEmpty = true;
         bool result = false;

         IHxRegistryWalker registryWalker = new HxRegistryWalkerClass();
         IHxRegNamespaceList nsList = registryWalker.get_RegisteredNamespaceList(String.Empty);
         // The registry list is indexed from 1, and the loop stops at the first entry whose name
         // matches.
         for (int i = 1; i <= nsList.Count && !result; i++)
         {
            IHxRegNamespace nsItem = nsList.ItemAt(i);
            if (nsItem.Name == ns)
            {
               result = true;
               // The as casts turn a property of an unexpected type into null, which the test
               // below counts as empty.
               IHxRegPlugInList plugIns = nsItem.GetProperty(HxRegNamespacePropId.HxRegNamespaceSubTitles) as IHxRegPlugInList;
               IHxRegTitleList titles = nsItem.GetProperty(HxRegNamespacePropId.HxRegNamespaceTitles) as IHxRegTitleList;
               IHxRegFilterList filters = nsItem.GetProperty(HxRegNamespacePropId.HxRegNamespaceFilters) as IHxRegFilterList;

               if (
                  (plugIns == null || plugIns.Count == 0) &&
                  (titles == null || titles.Count == 0) &&
                  (filters == null || filters.Count == 0)
                  )
               {
                  isEmpty = true;
               }
               else
                  isEmpty = false;
            }
         }

         Console.WriteLine(String.Format("Namespace '{0}' is {1}", ns, result ? "registered" : "unregistered"));

         return result;
      }
   }
}
