/*
 * Declares ProcessState with the values 1, 6 and 7, and IFactory, whose GetState returns one of
 * them.
 */
namespace App.Storage.Xml
{
    public enum ProcessState {
        Started = 1,
        Completed = 6,
        Failed = 7
    }
    public interface IFactory {
        ProcessState GetState();
    }
}
