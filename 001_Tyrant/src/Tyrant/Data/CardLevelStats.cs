/*
 * A card's attack, health, cost and skills at one Level, found through Card.getLevel.
 */
using System.Collections.Generic;

namespace Tyrant.Data
{
    public class CardLevelStats : GameModel
    {
        public CardLevelStats()
        {
            // Skills starts empty, never null.
            Skills = new List<CardSkill>();
        }

        public int Level { get; set; }

        public int Attack { get; set; }

        public int Health { get; set; }

        public int Cost { get; set; }

        public List<CardSkill> Skills { get; set; }
    }
}
