/*
 * Serializable tile entry that pairs a prefab with its Cost and Weight.
 */
using System;
using UnityEngine;

[Serializable]
public struct PooledLevelTile {
  public int Cost;
  public int Weight;
  public GameObject Prefab;
}
