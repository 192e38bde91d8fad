namespace VelteNor.Model.Types
{
    /// <summary>
    /// The main window's state as saved in the configuration.
    /// </summary>
    public enum WindowState
    {
        Normal,
        Maximized
    }
}
