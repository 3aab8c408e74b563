/*
 * A news entry with date text, title, picture and body text; its ToString lists those four fields
 * but not the inherited ID, Name or Desc.
 */
using UnityEngine;

namespace Tyrant.Data
{
    public class NewsUpdate : GameModel
    {
        public NewsUpdate()
        {
        }

        public string Date { get; set; }

		public string Title { get; set; }

		public string Picture { get; set; }

		public string Text { get; set; }
		
		public override string ToString()
		{
			return string.Format(
				"[NewsUpdate: Date={0}, Title={1}, Picture={2}, Text={3}]",
				Date,
				Title,
				Picture,
				Text);
		}
    }
}
