/*
 * A tutorial flag requirement with id, key, value, popup and a Satisfied state; Equals compares
 * all but Satisfied, treating a value containing a plus as a numeric minimum.
 */
namespace Tyrant.Data
{
	public class TutorialFlaqReq
	{
		public TutorialFlaqReq()
		{
		}

        public string ID { get; set; }

		public string Key {get;set;}

		public string Value {get; set;}

		public string Popup {get; set;}
		
		public bool Satisfied {get; set;}
		
		public override string ToString()
		{
			return string.Format("[TutorialFlaqReq: ID={0}, Key={1}, Value={2}, Popup={3}]", 
				ID,
				Key,
				Value,
				Popup);
		}

		public override bool Equals(object obj)
		{
			var other = obj as TutorialFlaqReq;
			if(other == null){
				return false;
			}
			
			var sameId = ID == other.ID;
			var sameKey = Key == other.Key;
			
			var sameValue = Value == other.Value ;
			if(!sameValue){
				// A plus marks a minimum: "3+" equals another value that parses to 3 or more, such
				// as "5"; text that does not parse counts as 0.
				if(Value.Contains("+")){
					int reqInt = 0;
					string barevalue = Value.Replace("+","");
					int.TryParse(barevalue,out reqInt);
					int otherInt = 0;
					int.TryParse(other.Value,out otherInt);
					sameValue = otherInt >= reqInt;
				}else if(other.Value.Contains("+")){
					int reqInt = 0;
					int.TryParse(Value,out reqInt);
					int otherInt = 0;
					string barevalue = other.Value.Replace("+","");
					int.TryParse(barevalue,out otherInt);
					sameValue = reqInt >= otherInt;
				}
			}
			
			var samePopup = Popup == other.Popup;
			
			return sameId && sameKey && sameValue && samePopup;
		}
	}
}
