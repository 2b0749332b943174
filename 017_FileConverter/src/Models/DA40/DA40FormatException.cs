/*
 * DA40 error thrown by EnsureDataIsValid when neighbouring sections do not join up.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace FileConverter.Models.DA40
{
    internal class DA40FormatException : DA40Exception
    {
        public DA40FormatException(string message) : base(message)
        {
            
        }
    }
}
