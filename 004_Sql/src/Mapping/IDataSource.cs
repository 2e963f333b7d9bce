/*
 * Exposes the current database session and defines a message callback signature.
 */
namespace Mapping {
	public interface IDataSource
	{
		DataAccess.DbSession Current { get; }
	}

	/// <summary>
	/// Passes the sender, the message text and an untyped payload.
	/// </summary>
	public delegate void MessageHandler(object sender, string message, object data);
}
