/*
 * Plain data holder for a mission: picture and map names, location and X/Y position, completion
 * count, XP, energy, money and item values, commander, mission type, banter, a deck of Card
 * objects, a required mission ID, combat background, a monster with a horizontal flip flag, and a
 * destination.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tyrant.Data
{
	public class Mission : GameModel
	{
		public Mission()
		{
		}

		public string Picture { get; set; }

		public string Map { get; set; }

		public int LocationID { get; set; }

		public int NumToComplete { get; set; }

		public int X { get; set; }

		public int Y { get; set; }

		public int XP { get; set; }

		public int Energy { get; set; }

		public int Money { get; set; }

		public int ItemID { get; set; }

		public int CommanderID { get; set; }

		public int MissionType { get; set; }

		public string Banter { get; set; }

		public List<Card> Deck { get; set; }

		public int ReqMissionID { get; set; }

		public string CombatBG { get; set; }

		public string Monster { get; set; }

		public bool FlipMonsterX { get; set; }

		public int DestinationID { get; set; }
		
	}
}
