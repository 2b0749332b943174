using _draviTix.Models.NAS.Models.Core;

namespace _draviTix.Models.NAS.Models
{
    /// <summary> An object of the file that could not be read, with the reason. </summary>
    public class ErrorNode : NASItem
    {
        public ErrorNode(string id, string typeName, string errorMessage)
        {
            Id = id;
            TypeName = typeName;
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }
    }
}
