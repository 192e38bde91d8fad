/*
 * A view contract with a settable presenter and a Show method.
 */
namespace VelteNor.Common.Interfaces
{
    public interface IView
    {
        IPresenter Presenter { get; set; }

        void Show();

       
    }
}
