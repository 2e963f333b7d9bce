/*
 * ItemState enumerates None plus three states numbered 1 to 3.
 */
namespace DataAccess {
    public enum ItemState {
        None = 0,
        First = 1,
        Second = 2,
        Third = 3
    }
}
