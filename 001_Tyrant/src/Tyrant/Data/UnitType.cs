/*
 * A unit type carrying only an image name beyond the inherited ID, name and description.
 */
namespace Tyrant.Data
{
    public class UnitType : GameModel
    {
        public UnitType()
        {
        }


		public string Image {get;set;}

    }
}
