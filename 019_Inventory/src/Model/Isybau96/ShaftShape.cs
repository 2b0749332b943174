namespace Inventory.Model.Isybau96
{
    /// <summary> Plan shape of an ISYBAU-96 shaft. </summary>
    public enum ShaftShape { Rund, Eckig }
}
