using System;
using UnityEngine;

/// <summary>
/// The frames of one cell face animation.
/// </summary>
[Serializable]
public class AnimationSprite
{
	public Sprite[] sprArr;
}
