/*
 * Declares bit flags for flipping and rotating a tile, and an interface that asks an object
 * whether it uses a given sprite collection and forces it to rebuild.
 */
using UnityEngine;
using System;

[Flags] public enum tk2dTileFlags
{
		None = 0,
		FlipX = 0x01000000,
		FlipY = 0x02000000,
		Rot90 = 0x04000000,
}

namespace tk2dRuntime
{
	public interface ISpriteCollectionForceBuild
	{
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		void ForceBuild();
	}
}
