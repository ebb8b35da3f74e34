using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;

namespace Rentadex.BelriTia.Revit
{
  /// <summary>
  /// Creates instances by reflection over every type in this assembly; namespaces do not matter.
  /// </summary>
  public static class Injector
  {
    public static IList<TInterfaceType> InstantiateImplementors<TInterfaceType>()
    {
      IList<TInterfaceType> objectList = new List<TInterfaceType>();

      Type interfaceType = typeof(TInterfaceType);

      //
      // CONFIGURATION: implementors
      //
      // - the namespace specification with respect to the interface and its derivators is IGNORED
      //   * multiple implementors may reside in completely different namespaces.
      //

      foreach (Type type in GetLoadableTypes())
      {
        // Only interfaces a type implements directly or inherits are checked, and the match is on
        // the exact interface type.
        foreach (Type implementedType in type.GetInterfaces())
        {
          if (implementedType == interfaceType)
          {
            try
            {
              // Needs a public parameterless constructor. Without one GetConstructor returns null
              // and Invoke throws, and the exception is only written to debug output, so that type
              // is skipped silently.
              TInterfaceType obj = (TInterfaceType)type.GetConstructor(Type.EmptyTypes).Invoke(null);

              objectList.Add(obj);
            }
            catch (Exception exception)
            {
              System.Diagnostics.Debug.WriteLine(exception.ToString());
            }
          }
        }
      }

      return objectList;
    }

    public static IList<TBaseType> InstantiateDerivers<TBaseType, TParam1Type>(TParam1Type param1)
    {
      IList<TBaseType> objectList = new List<TBaseType>();
      
      Type baseType = typeof(TBaseType);

      //
      // CONFIGURATION: derivators
      //
      // - the namespace specification with respect to the base and its derivators is IGNORED
      //   * multiple derivators may reside in completely different namespaces.
      //

      foreach (Type type in GetLoadableTypes())
      {
        // The constructor is looked up by the static type TParam1Type, not by the runtime type of
        // param1.
        Type[] parameterTypes = new Type[1];
        parameterTypes[0] = typeof(TParam1Type);

        // Abstract types are skipped; IsSubclassOf matches classes only, so an interface given as
        // TBaseType finds nothing.
        if (type.IsAbstract == false && type.IsSubclassOf(baseType) == true)
        {
          try
          {
            object[] arguments = new object[1];
            arguments[0] = param1;

            // Types without a matching one-argument constructor throw here and are skipped after a
            // debug write.
            TBaseType obj = (TBaseType)type.GetConstructor(parameterTypes).Invoke(arguments);

            objectList.Add(obj);
          }
          catch (Exception exception)
          {
            System.Diagnostics.Debug.WriteLine(exception.ToString());
          }
        }
      }

      return objectList;
    }

    public static IList<TBaseType> InstantiateDerivers<TBaseType>()
    {
      IList<TBaseType> objectList = new List<TBaseType>();

      Type baseType = typeof(TBaseType);

      //
      // CONFIGURATION: derivators
      //
      // - the namespace specification with respect to the base and its derivators is IGNORED
      //   * multiple derivators may reside in completely different namespaces.
      //

      foreach (Type type in GetLoadableTypes())
      {
        // Each concrete subclass is created anew on every call, so the results are not shared
        // between calls.
        if (type.IsAbstract == false && type.IsSubclassOf(baseType) == true)
        {
          try
          {
            TBaseType obj = (TBaseType)type.GetConstructor(Type.EmptyTypes).Invoke(null);

            objectList.Add(obj);
          }
          catch (Exception exception)
          {
            System.Diagnostics.Debug.WriteLine(exception.ToString());
          }
        }
      }

      return objectList;
    }

    /// <summary>
    /// The types of this assembly that can be loaded; where a base type's assembly is missing (WPF
    /// under Mono) the other types are still returned.
    /// </summary>
    private static IEnumerable<Type> GetLoadableTypes()
    {
      try
      {
        return System.Reflection.Assembly.GetExecutingAssembly().GetTypes();
      }
      catch (ReflectionTypeLoadException exception)
      {
        return exception.Types.Where(type => type != null);
      }
    }
  }
}
