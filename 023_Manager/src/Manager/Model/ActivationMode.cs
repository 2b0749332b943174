namespace Manager.Model
{
    /// <summary>
    /// Way of activating: online with login name and password, or offline with request and
    /// activation code. Selects the tab of the activation view.
    /// </summary>
    public enum ActivationMode
    {
        ONLINE,
        OFFLINE
    }
}
