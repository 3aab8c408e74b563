using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Posts one API message to the game server: {baseUrl}api.php?message={message}, with the common
/// fields, the credentials once set, and the call's own fields.
/// </summary>
public class ZaldatraServer : IGameService
{
	private static List<Action<WWWForm>> _commonFields = new List<Action<WWWForm>>();

	private string _baseUrl;
	private string _userID;
	private string _password;

	public ZaldatraServer(string baseUrl)
	{
		_baseUrl = baseUrl;
	}

	/// <summary>
	/// Managers register again on every Startup after a restart; a delegate already held (same
	/// target and method) is kept once.
	/// </summary>
	public static void RegisterCommonAPIFields(Action<WWWForm> fields)
	{
		if (!_commonFields.Contains(fields))
			_commonFields.Add(fields);
	}

	public void SetCredentials(string userID, string password)
	{
		_userID = userID;
		_password = password;
	}

	/// <summary>
	/// args may be null. With addCommonFields every registered callback adds its fields too.
	/// </summary>
	public WWW CallAPI(string message, Hashtable args, bool addCommonFields)
	{
		WWWForm form = new WWWForm();
		form.AddField("message", message);

		if (addCommonFields)
		{
			foreach (Action<WWWForm> fields in _commonFields.ToArray())
				fields(form);
		}

		if (!string.IsNullOrEmpty(_userID))
		{
			form.AddField("user_id", _userID);
			form.AddField("password", _password ?? string.Empty);
		}

		if (args != null)
		{
			foreach (DictionaryEntry arg in args)
				form.AddField(arg.Key.ToString(), FieldValue(arg.Value));
		}

		return new WWW(_baseUrl + "api.php?message=" + message, form);
	}

	private static string FieldValue(object value)
	{
		if (value is bool)
			return (bool)value ? "1" : "0";
		return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
	}
}
