/*
 * Holds one card level's rarity, salvage value, SP cost and a paired two-integer item cost.
 */
using System.Collections.Generic;

namespace Tyrant.Data
{
    public class CardLevel : GameModel
    {
        public int Level { get; set; }

        public int Rarity { get; set; }

        public int Salvage { get; set; }

        public int SPCost { get; set; }
        
        public KeyValuePair<int,int> ItemCost {get;set;}
    }
}
