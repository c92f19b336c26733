// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled; OnEnable/OnDisable follow the flag.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
					return;
				enabledValue = value;
				if (destroyed || go == null || !go.live || !awoken)
					return;
				if (value && !enableSent)
				{
					enableSent = true;
					Messages.Call(this, "OnEnable");
				}
				else if (!value && enableSent)
				{
					enableSent = false;
					Messages.Call(this, "OnDisable");
				}
			}
		}

		internal override bool enabledFlag
		{
			get { return enabledValue; }
		}

		public bool isActiveAndEnabled
		{
			get { return enabledValue && go != null && go.activeInHierarchy; }
		}
	}
}
