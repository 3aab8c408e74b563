namespace Tyrant.Data
{
	/// <summary>
	/// Arrow shown during a tutorial step; not a GameModel, so it has no Name or Desc.
	/// </summary>
	public class TutorialArrow
	{
		public TutorialArrow()
		{
		}


		//object ID in the game for arrow indication "PurchaseCoin" "Accounts", etc
        public string ID { get; set; }
        public string TargetID { get; set; }
		
		public bool HasTarget{
			get { return !string.IsNullOrEmpty(TargetID); }
		}

		public override string ToString()
		{
			return string.Format("[TutorialArrow: ID={0}, TargetID={1}]", ID, TargetID);
		}
	}
}
