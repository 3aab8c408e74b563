/*
 * Card set entry with an icon name and a visibility flag, filled by CardSetMapper.
 */
namespace Tyrant.Data
{
    public class CardSet : GameModel
    {
        public CardSet()
        {
        }

		public string Icon {get;set;}

		public bool Visible {get;set;}
		
		
    }
}
