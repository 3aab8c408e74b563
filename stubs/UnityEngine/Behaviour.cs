// Stand-in for UnityEngine's Behaviour (the engine is not here): a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		// Switching sends OnEnable/OnDisable when the object is active and awake.
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (awoken && !destroyed && go != null && go.inScene && go.activeInHierarchy)
					Messages.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}
}
