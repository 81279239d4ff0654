/*
 * Serializable data: one cell's position, number and flags, and an array wrapper holding them.
 */
using System;
using UnityEngine;

[Serializable]
public class ReplayCellData
{
	public int posX;
	public int posY;
	public int number;
	public int expectNumber;
	public bool isRandom;
}

[Serializable]
public class ReplayCellDataCollection
{
	public ReplayCellData[] replayCellDataClass;
}
