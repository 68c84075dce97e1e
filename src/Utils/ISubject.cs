namespace Lansano.Library.Component.Utils
{
    /// <summary>
    /// Something observers attach to. Notify stores the state and calls Update on each observer.
    /// </summary>
    public interface ISubject
    {
        string State { get; }

        void Attach(IObserver observer);
        void Detach(IObserver observer);
        void Notify(string state);
    }
}
