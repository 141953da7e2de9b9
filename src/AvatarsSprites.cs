/*
 * Pairs one avatar enum value with the sprite shown for it.
 */
using System;
using UnityEngine;

[Serializable]
public class AvatarsSprites {

	public GameAvatar.AVATARS avatar;
	public Sprite Sprite;
}
