/*
 * Builds Tutorial models from XML. The document overload returns an empty list when the document
 * or its root is missing, and otherwise maps each tutorial child of the root. The element overload
 * reads id and name, the flagreq entries under completion, and each step with its speech lines,
 * confirm flag, flagreq requirements, arrows and highlights. Speech lines come from the line
 * elements inside each element of the given tag, each one read through getSpeechLine.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Tyrant.Utils;

public class TutorialMapped:MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

}

namespace Tyrant.Data
{
	public class TutorialMapper:IDataMapper
	{
		public List<GameModel> Map (XmlDocument doc)
		{
			var list = new List<GameModel> ();
			if (doc == null || doc.DocumentElement == null) {
				return list;
			}
			
			foreach (XmlNode node in doc.DocumentElement.SelectNodes("tutorial")) {
				// Each tutorial element becomes one Tutorial, in document order.
				list.Add (this.Map (node as XmlElement) as Tutorial);
			}
			return list;
		}

		public GameModel Map (XmlElement element)
		{
			var tut = new Tutorial ();			
			tut.ID = element.NodeToInt ("id");
			tut.Name = element.NodeToString ("name");
			
			//Completion
			tut.Completion = new List<Tyrant.Data.TutorialFlaqReq> ();
			foreach (XmlNode flagreq in element.SelectSingleNode ("completion").SelectAllNodes("flagreq")) {
				// Satisfied stays false; only the id, key, value and popup attributes come from
				// the XML.
				var req = new TutorialFlaqReq {
					ID = flagreq.OwnAttributeToString ("id"),
					Key = flagreq.OwnAttributeToString ("key"),
					Value = flagreq.OwnAttributeToString ("value"),
					Popup = flagreq.OwnAttributeToString ("popup")
				};
				tut.Completion.Add (req);
			}
			
			//Steps
			var steps = new List<TutorialStep> ();			
			// Steps keep document order; step_id goes into the inherited ID, and Requirements,
			// Arrows and Highlights start as empty lists before the loops below fill them.
			foreach (XmlElement stepNode in element.SelectAllNodes("step")) {
				var step = new TutorialStep {
					ID = stepNode.NodeToInt ("step_id"),
					Messages = getSpeechLines (stepNode, "message"),
					MessageConfirmRequired  = stepNode.NodeToBool ("confirm"),
					Requirements = new List<Tyrant.Data.TutorialFlaqReq> (),
					Arrows = new List<Tyrant.Data.TutorialArrow> (),
					Highlights = new List<Tyrant.Data.TutorialHighlight> ()
				};
				
				foreach (XmlNode flagreq in stepNode.SelectAllNodes("flagreq")) {
					var req = new TutorialFlaqReq {
						ID = flagreq.OwnAttributeToString ("id"),
						Key = flagreq.OwnAttributeToString ("key"),
						Value = flagreq.OwnAttributeToString ("value"),
						Popup = flagreq.OwnAttributeToString ("popup")
					};
					step.Requirements.Add (req);
				}
				
				// Each arrow element yields an arrow with id and target_id attributes, while
				// highlights below take only id.
				foreach (XmlNode highlightNode in stepNode.SelectAllNodes("arrow")) {
					var hl = new TutorialArrow {ID = highlightNode.OwnAttributeToString ("id"), TargetID = highlightNode.OwnAttributeToString ("target_id")};
					step.Arrows.Add (hl);
				}
				
				foreach (XmlNode highlightNode in stepNode.SelectAllNodes("highlight")) {
					var hl = new TutorialHighlight {ID = highlightNode.OwnAttributeToString ("id")};
					step.Highlights.Add (hl);
				}
				
				
				steps.Add (step);
			}
			
			
			
			
			tut.Steps = steps;
			
			return tut;
		}

		public static MissionSpeechLine getSpeechLine (XmlElement element)
		{
			// isEnemy is true only for an is_enemy value above zero, such as 1 or 2, and false for
			// 0.
			MissionSpeechLine line = new MissionSpeechLine {
					CommanderID = element ["commander"].OwnNodeToString ("elia"),						
					isEnemy = element ["is_enemy"].OwnNodeToInt (0) > 0, 
					Speech = element ["text"].OwnNodeToString (string.Empty),			
				};
			line.CameraPosition = element ["move_camera"].OwnNodeToInt (-1);
			line.Skill = element ["skill"].OwnNodeToString (string.Empty);
			line.Icon = element ["icon"].OwnNodeToString (string.Empty);
			line.IconName = element ["icon_label"].OwnNodeToString (string.Empty);
			return line;
		}

		public static List<MissionSpeechLine> getSpeechLines (XmlElement element, string tag)
		{
			var list = new List<MissionSpeechLine> ();
			
			// Every element with the tag contributes its line children in order, so two message
			// blocks are joined into one list.
			foreach (XmlNode node in element.SelectAllNodes(tag)) {
				foreach (XmlElement line in node.SelectAllNodes("line")) {
					list.Add (getSpeechLine (line));
				}
			}

			return list;
		}
	}
}
