using System.Collections.Generic;
using Tyrant.Utils;

namespace Tyrant.Data
{
	/// <summary>
	/// One tutorial step; the list properties stay null unless set, as TutorialMapper does.
	/// </summary>
	public class TutorialStep : GameModel
	{
		public TutorialStep()
		{
		}

		public TutorialStep(JSONObject json)
		{
			this.Map(json);
		}

		//The messages to display immediately upon the step being available, and not before
		public List<MissionSpeechLine> Messages {get;set;}
		
		//The ID of the Step
		public int StepID {get;set;}
		
		//Is there a confirmation before the step is satisfied and complete
		public bool MessageConfirmRequired {get;set;}
		
		//The Pre-Req for the step to display, e.g. Once a flag has been set
		//This must be an AND operation
		public List<TutorialFlaqReq> Requirements{get;set;}
		
		//The Configuration for displaying and managing Arrows
		public List<TutorialArrow> Arrows {get;set;}
		
		//The configuation for highlighting things
		public List<TutorialHighlight> Highlights {get;set;}
		
		//Flag to keep track of whether the messages have ran or not.
		public bool MessageConfirmed {get;set;}

		public void Map(JSONObject json)
		{
		}

		/// <summary>
		/// Every requirement must be Satisfied; an empty or unset Requirements list counts as satisfied.
		/// </summary>
		public bool PreReqSatisfied{
			get{
				if(Requirements == null){return true;}
				foreach(var req in Requirements){
					if(!req.Satisfied){return false;}
				}
				return true;
			}
		}

		public override string ToString()
		{
			// StepID is printed here; TutorialMapper stores step_id in the inherited ID instead.
			return string.Format("[TutorialStep: ID={0}, Confirm={1}, Requirements={2}, Arrows={3}, Highlights={4}]", StepID, MessageConfirmRequired, Requirements, Arrows, Highlights);
		}
		
	}
}
