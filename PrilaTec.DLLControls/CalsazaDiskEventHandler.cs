namespace PrilaTec.DLLControls
{
    /// <summary>
    /// Raised with the shared CalsazaDiskEvent instance after a scan detects a change.
    /// </summary>
    public delegate void CalsazaDiskEventHandler(object sender, CalsazaDiskEvent e);
}
