/*
 * Shared asset that holds a curve, a duration and a target scale for button press and for drag.
 */
using UnityEngine;

public class CommonData : ScriptableObject
{
	public AnimationCurve commonButtonCurve;
	public float commonButtonCurveTime;
	public float commonButtonCurveToScale;

	public AnimationCurve commonButtonDragCurve;
	public float commonButtonDragCurveTime;
	public float commonButtonDragCurveToScale;
}
