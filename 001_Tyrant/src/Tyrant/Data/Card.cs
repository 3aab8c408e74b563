/*
 * Card definition model holding art and mesh references, rarity, types, set and per-level stats,
 * with properties derived from ID and Rarity for commander status, display labels and sorting.
 */
using System.Collections.Generic;

namespace Tyrant.Data
{
	public class Card : GameModel
	{
		public string Picture { get; set; }

		public int BundleID { get; set; }

		public string MeshName { get; set; }

		public int Reserve { get; set; }

		public int Rarity { get; set; }

		public int Fusion { get; set; }

		public List<int> CardTypes { get; set; }

		public int CardSet { get; set; }
		
		public int AttackType { get; set; }

		public bool IsInfantry { get; set; }

		public bool IsHero { get; set; }
		
		public List<CardLevelStats> stats {get;set;}

		public int maxLevel {get;set;}

		/// <summary>
		/// IDs above 1000 count as commanders, so 1001 is one and 1000 is not.
		/// </summary>
		public bool IsCommander {
			get {
				return (ID > 1000);
			}
		}

		public string RarityDescription {
			get {
				switch (Rarity) {
				case 1:
					return "common";
				case 2:
					return "uncommon";
				case 3:
					return "rare";
				case 4:
					return "legendary";
				case 5:
					return "mythic";
				case 6:
					return "vindicator";
				default:
					return "???";
				}
			}
		}

		// For places where the Text Pro processor does not like the lowercase rarity text
		public string RarityDescriptionCamelCase {
			// Uses the same Rarity numbers as RarityDescription but different labels from 2 up: 2
			// is Rare here and uncommon there, and 3 is Epic here and rare there.
			get {
				switch (Rarity) {
				case 1:
					return "Common";
				case 2:
					return "Rare";
				case 3:
					return "Epic";
				case 4:
					return "Legendary";
				case 5:
					return "Mythic";
				case 6:
					return "Vindicator";
				default:
					return "???";
				}
			}
		}
		
		public int SortField{
			get{
				// Rarity sets the order while ID stays below 100000: rarity 3 with ID 42 gives
				// 300042, above any rarity-2 card's value.
				return Rarity * 100000 + ID;
			}
		}
		
		public Card ()
		{
			Name = string.Empty;
		}

		public override string ToString()
		{
			return base.ToString() + string.Format("[Card: ID={0}, Picture={1},]", "" + ID, Picture);
		}
		
		/// <summary>
		/// Returns the first stats entry whose Level matches, or null if none does; stats must be
		/// assigned first.
		/// </summary>
		public CardLevelStats getLevel(int level){
			foreach(var stat in this.stats){
				if(stat.Level == level){
					return stat;
				}
			}
			return null;
		}
	}
}
