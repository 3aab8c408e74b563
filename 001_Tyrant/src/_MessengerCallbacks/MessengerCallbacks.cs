/// <summary>
/// A collection of library methods and datatypes used for routing events
/// focus and flow of information to the appropriate components.
/// </summary>

namespace _MessengerCallbacks {
	/// <summary>
	/// At most three arguments are supported; more would need another generic overload.
	/// </summary>
	public delegate void Callback();
	public delegate void Callback<T>(T arg1);
	public delegate void Callback<T, U>(T arg1, U arg2);
	public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
}
