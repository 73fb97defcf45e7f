namespace Alsanor.Adv5.Island
{
	/// <summary>
	/// Offsets added to an item's base sorting order; larger values draw in front. For base 100,
	/// the bow draws at 105 and confetti at 107.
	/// </summary>
	public static class IsoItemSortingOrder
	{
		public static readonly int Default = 0;
		public static readonly int SelectionValidOffset = -2; // smaller than default, fully behind item

		public static readonly int ConstructionBack = -1;

		public static readonly int SelectionGlow = 1;

		public static readonly int Animation = 2;

		public static readonly int ConstructionFront = 3;

		public static readonly int ConstructionGlow = 4;

		public static readonly int ConstructionBow = 5;

		public static readonly int ConstructionBowAnimation = 6;

		public static readonly int ConstructionParticles = 7;

		public static readonly int SelectionInvalidOffset = 8; // larger than default, fully in front of item
	}
}
