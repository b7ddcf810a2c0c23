// Stand-in for the Help 2 runtime's COM types that ZaltaVia calls: answers from the registrations
// that the InnovaHxReg.exe stand-in keeps (see HxRegStore).
using System;

namespace MSHelpServices
{
   public enum HxRegNamespacePropId
   {
      HxRegNamespaceTitles,
      HxRegNamespaceSubTitles,
      HxRegNamespaceFilters
   }

   public interface IHxRegistryWalker
   {
      IHxRegNamespaceList get_RegisteredNamespaceList(string filter);
   }

   public interface IHxRegNamespaceList
   {
      int Count { get; }
      IHxRegNamespace ItemAt(int index);
   }

   public interface IHxRegNamespace
   {
      string Name { get; }
      object GetProperty(HxRegNamespacePropId propId);
   }

   public interface IHxRegPlugInList
   {
      int Count { get; }
   }

   public interface IHxRegTitleList
   {
      int Count { get; }
   }

   public interface IHxRegFilterList
   {
      int Count { get; }
   }

   public class HxRegistryWalkerClass : IHxRegistryWalker
   {
      /// <summary>
      /// Lists every registered namespace; the only caller passes an empty filter.
      /// </summary>
      public IHxRegNamespaceList get_RegisteredNamespaceList(string filter)
      {
         return new HxRegNamespaceList(HxRegStore.GetNamespaces());
      }
   }

   class HxRegNamespaceList : IHxRegNamespaceList
   {
      string[] _names;

      public HxRegNamespaceList(string[] names)
      {
         _names = names;
      }

      public int Count
      {
         get { return _names.Length; }
      }

      /// <summary>
      /// index is 1-based.
      /// </summary>
      public IHxRegNamespace ItemAt(int index)
      {
         return new HxRegNamespace(_names[index - 1]);
      }
   }

   class HxRegNamespace : IHxRegNamespace
   {
      string _name;

      public HxRegNamespace(string name)
      {
         _name = name;
      }

      public string Name
      {
         get { return _name; }
      }

      /// <summary>
      /// SubTitles are the namespaces plugged into this one.
      /// </summary>
      public object GetProperty(HxRegNamespacePropId propId)
      {
         switch (propId)
         {
            case HxRegNamespacePropId.HxRegNamespaceTitles:
               return new HxRegList(HxRegStore.Count(_name, HxRegStore.Titles));
            case HxRegNamespacePropId.HxRegNamespaceSubTitles:
               return new HxRegList(HxRegStore.Count(_name, HxRegStore.PlugIns));
            default:
               return new HxRegList(HxRegStore.Count(_name, HxRegStore.Filters));
         }
      }
   }

   class HxRegList : IHxRegPlugInList, IHxRegTitleList, IHxRegFilterList
   {
      int _count;

      public HxRegList(int count)
      {
         _count = count;
      }

      public int Count
      {
         get { return _count; }
      }
   }
}
