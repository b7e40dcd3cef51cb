/// <summary>
/// Values are grouped by page type name, then keyed by the full name, e.g. page "ShopPage" and name
/// "count" give key "ShopPage/count".
/// </summary>
public class InterfaceVariablesSet : HashParameters
{
	/// <summary>
	/// Registers the variable.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="variable">Variable.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public void RegisterVariable<T>(string name, object variable) where T : InterfacePage
	{
		string pageName = typeof(T).ToString();
		// The page name is repeated inside the key, so "ShopPage/count" is stored within the
		// "ShopPage" group.
		string fullname = pageName + "/" + name;
		HashParameters page = Get<HashParameters>(pageName, null);
		if (null == page)
		{
			// A page's group is created on first registration and is never removed, even when it
			// is later emptied.
			Set(pageName, page = new HashParameters());
		}

		page.Set(fullname, variable);
	}

	/// <summary>
	/// Registers the variable.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="var">Variable.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	/// <typeparam name="W">The 2nd type parameter.</typeparam>
	public void RegisterVariable<T, W>(string name, object var) where T : InterfacePage where W : InterfaceWindow
	{
		string windowName = typeof(W).ToString();
		// The window name becomes part of the variable name, e.g. window "BuyWindow" and "count"
		// give "ShopPage/BuyWindow/count".
		string fullname = windowName + "/" + name;
		RegisterVariable<T>(fullname, var);
	}

	/// <summary>
	/// Unregisters the variable.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public void UnregisterVariable<T>(string name) where T : InterfacePage
	{
		string pageName = typeof(T).ToString();
		string fullname = pageName + "/" + name;
		HashParameters page = Get<HashParameters>(pageName, null);
		if (null != page)
		{
			page.Delete(fullname);
		}
	}

	/// <summary>
	/// Unregisters the variable.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	/// <typeparam name="W">The 2nd type parameter.</typeparam>
	public void UnregisterVariable<T, W>(string name) where T : InterfacePage where W : InterfaceWindow
	{
		string windowName = typeof(W).ToString();
		string fullname = windowName + "/" + name;
		UnregisterVariable<T>(fullname);
	}

	/// <summary>
	/// Requests the variable.
	/// </summary>
	/// <returns>The variable.</returns>
	/// <param name="name">Name.</param>
	/// <param name="defaultValue">Default value.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public object RequestVariable<T>(string name, object defaultValue) where T : InterfacePage
	{
		string pageName = typeof(T).ToString();
		string fullname = pageName + "/" + name;
		HashParameters page = Get<HashParameters>(pageName, null);
		// A missing page group and a missing variable both return the default value.
		return null != page ? page.Get(fullname, defaultValue) : defaultValue;
	}

	/// <summary>
	/// Requests the variable.
	/// </summary>
	/// <returns>The variable.</returns>
	/// <param name="name">Name.</param>
	/// <param name="defaultValue">Default value.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	/// <typeparam name="W">The 2nd type parameter.</typeparam>
	public object RequestVariable<T, W>(string name, object defaultValue) where T : InterfacePage where W : InterfaceWindow
	{
		string windowName = typeof(W).ToString();
		string fullname = windowName + "/" + name;
		return RequestVariable<T>(fullname, defaultValue);
	}
}
