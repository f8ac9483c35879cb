/*
 * Makes child CommonButtons act as a single-selection group. Each reload rescans the children and
 * marks them group-controlled. When a pressed button is passed, every other enabled button loses
 * its isClick_buttonGroup flag, and each button is then coloured on or off by that flag.
 * ReloadButtonGroup also resets scale and fades colours; ForceReloadButtonGroup sets colours
 * instantly.
 */
using System.Linq;
using UnityEngine;

public class ButtonGroup : MonoBehaviour
{
	private CommonButton[] buttons = new CommonButton[0]; // button group list

	[SerializeField]
	private bool DoNotInitDefaultBtn;

	void Start()
	{
		if (!DoNotInitDefaultBtn)
		{
			// Passing null keeps every button's current flag, so the first colours follow the
			// flags the buttons start with.
			ReloadButtonGroup(null);
		}
	}

	public void ForceReloadButtonGroup(CommonButton ev = null)
	{
		GetButtons();
		foreach (var r in buttons)
		{
			if (r.enabled)
			{
				if (ev != null)
				{
					if (!ev.Equals(r))
					{
						r.isClick_buttonGroup = false;
					}
				}
                if (r.isClick_buttonGroup)
				{
					r.ForceOnColor();
				}
				else
				{
					r.ForceOffColor();
				}
			}
		}
	}

	public void ReloadButtonGroup(CommonButton ev = null)
	{
		GetButtons();
		foreach (var r in buttons)
		{
			if (r.enabled)
			{
				r.ResetSize();
				if (ev != null)
				{
					if (!ev.Equals(r))
					{
						r.isClick_buttonGroup = false;
					}
				}
				if (r.isClick_buttonGroup)
				{
					r.OnColor();
				}
				else
				{
					r.OffColor();
				}
			}
		}
	}
	public void Reset()
	{
		GetButtons();
		foreach (var r in buttons)
		{
			if (r.enabled)
			{
				r.OffColor();
			}
		}
	}

	void GetButtons()
	{
		var comps = transform.GetComponentsInChildren<CommonButton>();
		// If no buttons are found, the previous array is kept, which starts out empty.
		if (comps != null && comps.Any())
		{
			// This skips a CommonButton on the group's own object. A ParentControlOnly button
			// joins only when it is a direct child; a grandchild with that flag is left out.
			buttons = comps.Where(x => !x.transform.Equals(transform) && (!x.ParentControlOnly || (x.ParentControlOnly && x.transform.parent.Equals(transform)))).ToArray();
			foreach (var r in buttons)
			{
				// CommonButton.Awake skips its forced off colour when this flag is already set.
				r.ControlByGroup = true;
			}
		}
	}
}
