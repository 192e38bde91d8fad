namespace VelteNor.Common.Interfaces
{
    /// <summary>
    /// The presenter that an IView is linked to.
    /// </summary>
    public interface IPresenter
    {
    }
}
