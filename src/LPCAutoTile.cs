/*
 * Empty tile type that adds nothing to the Tilemap Tile it extends.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class LPCAutoTile : Tile
{
}
