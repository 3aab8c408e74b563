/*
 * Contract for a service that takes a user ID and password.
 */
using UnityEngine;

public interface IGameService
{
	void SetCredentials(string userID, string password);
}
