namespace Tyrant.Data
{
	public class TutorialHighlight
	{
		public TutorialHighlight()
		{
		}

		//button ID in the game for highlight "Purchase" "Cards", etc
		public string ID { get; set; }
		/// <summary>
		/// Entity is not set by TutorialMapper and is not printed by ToString.
		/// </summary>
		public string Entity {get;set;}
		
		public override string ToString()
		{
			return string.Format("[TutorialHighlight: ID={0}]", ID);
		}
	}
}
