using VelteNor.Common.Interfaces;

namespace CalnoLor.Presenters
{
    /// <summary>
    /// The DataContext of a SearchView; its parts each have their own presenter.
    /// </summary>
    public class SearchViewPresenter : BasePresenter
    {
        public SearchViewPresenter(IController controller)
        {
            Controller = controller;
        }

        public IController Controller { get; private set; }
    }
}
