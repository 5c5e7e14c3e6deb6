/*
 * Base view contract: go to a named visual state, with transitions on unless the caller passes
 * false.
 */
namespace Dalnolia.Phone.App.Views
{
    public interface IView
    {
        void GoToState(string stateName, bool useTransitions = true);
    }
}
