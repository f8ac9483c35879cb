/*
 * Serializable group of four colour settings, each with a default value.
 */
using UnityEngine;

[System.Serializable]
public class CPC_Visual
{
	public Color pathColor = Color.green;
	public Color inactivePathColor = Color.gray;
	public Color frustrumColor = Color.white;
	public Color handleColor = Color.yellow;
}
