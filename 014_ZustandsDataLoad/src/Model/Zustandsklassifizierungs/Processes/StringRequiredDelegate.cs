namespace ZustandsDataLoad.Model.Zustandsklassifizierungs.Processes
{
    /// <summary> Asks a subscriber for a string; the answer goes into e.Result. </summary>
    public delegate void StringRequiredDelegate(ObjectStringRequiredEventArgs e);
}
