/*
 * A card skill read from JSON: Map runs the base ServiceData mapping, then takes the id and x
 * fields, passing an empty string and 0 as their defaults.
 */
using Tyrant.Utils;

namespace Tyrant.Data
{
    public class CardSkill : ServiceData
    {
        public CardSkill()
        {
        }

        public CardSkill(JSONObject json)
        {
            this.Map(json);
        }

        public string SkillID { get; set; }

        public int X { get; set; }
		
		public string S { get; set;}

        public override void Map(JSONObject json)
        {
            base.Map(json);
            this.SkillID = JSONUtils.ToJSONString(json, "id", string.Empty);
            this.X = JSONUtils.ToJSONInt(json, "x", 0);
        }
    }
}
