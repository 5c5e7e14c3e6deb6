/*
 * Lets a collection export its contents as a Memento and reload them later.
 */
using WelneVio.Internals.Queuing.Durability;

namespace WelneVio.Internals.Queuing
{
    internal interface IDurableCollection<T>
    {
        Memento<T> SaveState();
        void RestoreState(Memento<T> state);
    }
}
