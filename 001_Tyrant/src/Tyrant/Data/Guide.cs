/*
 * A guide made of tutorial steps plus the flag requirements listed as its triggers.
 */
using System.Collections.Generic;

namespace Tyrant.Data
{
	public class Guide : GameModel
	{
		public Guide()
		{
		}

		public List<TutorialFlaqReq> Triggers {get;set;}
		public List<TutorialStep> Steps {get; set;}
	}
}
