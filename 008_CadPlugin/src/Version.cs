/*
 * Keeps a major and minor version in static state, read from the executing assembly's version on
 * first use of the type, and folds both into one Number.
 */
using System;
using System.Reflection;

namespace CadPlugin
{
  internal class Version
  {
    static public int Number; 
    static private int __Major;
    static public int Major
    {
      get { return __Major; }
      set
      {
        __Major = value;
        UpdateNumber();
      }
    }
    static private int __Minor;
    static public int Minor
    {
      get { return __Minor; }
      set
      {
        __Minor = value;
        UpdateNumber();
      }
    }
    /// <summary>
    /// Assigning through the setters recomputes Number, replacing the preset 3 and 8; assembly
    /// version 3.8 gives 38.
    /// </summary>
    static Version()
    {
      __Major = 3;
      __Minor = 8;
      Number = 0;
      AssemblyName asn = System.Reflection.Assembly.GetExecutingAssembly().GetName();
      Major = (int)asn.Version.Major;
      Minor = (int)asn.Version.Minor;

    }
    static private void UpdateNumber()
    {
      Number = Major * 10 + Minor;
    }

    /// <summary>
    /// Static and declared new, so it hides object.ToString only when called as Version.ToString().
    /// </summary>
    public new static string ToString()
    {
      return "TALNORIO " + Major.ToString() + "." + Minor.ToString();
    }

  }

}
