/*
 * Declares a class with no members beyond a parameterless constructor that does nothing.
 */
using FileConverter;
using Klotoida.Axis.Format.D40.Models;
using static Klotoida.Axis.Commands.BaseRxCommand;

namespace Klotoida.Axis.Operations
{
    class ConvertLandXML
    {
      public ConvertLandXML() 
      {
      }
  }
}
