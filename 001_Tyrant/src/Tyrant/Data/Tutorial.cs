/*
 * A tutorial: its steps and the flag requirements for completion, filled by TutorialMapper.
 */
using System.Collections.Generic;

namespace Tyrant.Data
{
	public class Tutorial : GameModel
	{
		public Tutorial()
		{
		}

		public List<TutorialFlaqReq> Completion {get;set;}
		public List<TutorialStep> Steps {get; set;}
	}
}
