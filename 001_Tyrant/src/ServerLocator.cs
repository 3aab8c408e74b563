/*
 * Chooses the server base address from the two inspector fields, using the dev one when
 * Managers.App.DevMode is set.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/Server Locator")]
public class ServerLocator : MonoBehaviour
{
		public string DevUrl = "http://dev.gameserver.example/";
		public string LiveUrl = "http://live.gameserver.example/";

        public string ZaldatraServerUrl { get { return Managers.App.DevMode ? DevUrl : LiveUrl; } }
}
