using System.Collections.Generic;
using System.Xml;
using Tyrant.Utils;

// Tutorial file: <guide> with children id, name, <triggers> holding <flagreq id= key= value=
// popup=/> elements, and <step> elements written as in <tutorial>.

namespace Tyrant.Data
{
	/// <summary>
	/// Reads guides from the tutorial XML. Steps are built by TutorialMapper; Triggers is never
	/// null.
	/// </summary>
	public class GuideMapper : IDataMapper
	{
		public List<GameModel> Map(XmlDocument doc)
		{
			var list = new List<GameModel>();
			if (doc == null || doc.DocumentElement == null)
			{
				return list;
			}
			foreach (XmlElement node in doc.DocumentElement.SelectAllNodes("guide"))
			{
				list.Add(this.Map(node));
			}
			return list;
		}

		public GameModel Map(XmlElement element)
		{
			var tutorial = (Tutorial)new TutorialMapper().Map(element);
			var guide = new Guide
			{
				ID = tutorial.ID,
				Name = tutorial.Name,
				Steps = tutorial.Steps,
				Triggers = new List<TutorialFlaqReq>()
			};
			foreach (XmlElement flagreq in element["triggers"].SelectAllNodes("flagreq"))
			{
				guide.Triggers.Add(new TutorialFlaqReq
				{
					ID = flagreq.OwnAttributeToString("id"),
					Key = flagreq.OwnAttributeToString("key"),
					Value = flagreq.OwnAttributeToString("value"),
					Popup = flagreq.OwnAttributeToString("popup")
				});
			}
			return guide;
		}
	}
}
