/*
 * Display and playback data for a skill type: a string skill ID, animation, icon, order, vertical
 * flip flag, target and loop animations, sound, and two card-value strings for cost and passive.
 */
namespace Tyrant.Data
{
    public class SkillType : GameModel
    {
        public SkillType()
        {
        }

        public string SkillTypeID { get; set; }

        public string Anim { get; set; }

        public string Icon { get; set; }

        public int Order { get; set; }

        public bool AnimFlipY { get; set; }

        public string TargetAnim { get; set; }

        public string LoopAnim { get; set; }

        public string Sound { get; set; }

        public string CardValueCost { get; set; }

        public string CardValuePassive { get; set; }
    }
}
