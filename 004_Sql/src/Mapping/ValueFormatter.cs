/*
 * ValueFormatter maps a value and a format string to a result object.
 */
namespace Mapping {
    public delegate object ValueFormatter(object value, string format);
}
