/*
 * Plain mutable holder of an object name, object type and result string; it declares no base
 * class.
 */
namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes
{
    public class ObjectStringRequiredEventArgs
    {

        //Getter/Setter
        public string ObjectName { get; set; }
        public string ObjectType { get; set; }
        public string Result { get; set; }

        //Default constructor
        public ObjectStringRequiredEventArgs()
        { }

    }
}
