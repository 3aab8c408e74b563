/*
 * Abstract base for the game's data models, giving each an integer ID, a name and a description,
 * and a ToString that prints all three.
 */
using UnityEngine;
using Tyrant.Utils;

namespace Tyrant.Data
{
    public abstract class GameModel : DataObject
    {
        protected GameModel()
        {
        }

        public int ID { get; set; }

        public string Name { get; set; }

        public string Desc { get; set; }

        public override string ToString()
        {
            return string.Format("[GameModel: ID={0}, Name={1}, Desc={2}]", this.ID, this.Name, this.Desc);
        }
    }
}
