namespace CadPlugin.PositionMaker.Models.Importing
{
    /// <summary>
    /// A line of a D8X file that does not fit the records before it.
    /// </summary>
    class D8xFormatException : MyExceptions.FileFormatException
    {
        public D8xFormatException(string msg) : base(msg)
        {
        }
    }
}
