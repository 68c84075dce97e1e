namespace Lansano.Library.Component.Utils
{
    /// <summary>
    /// Implemented by the library's caller. The subject sets Subject before Update, so the
    /// observer can read its State.
    /// </summary>
    public interface IObserver
    {
        ISubject Subject { get; set; }

        void Update();
    }
}
