using System.Collections.Generic;

/// <summary>
/// A box of rewards of one class, drawn by weight among the boxes of that class.
/// </summary>
public class MysteryBox
{
	public string Id;
	public CollectibleClass Class;
	public List<CollectibleReward> CollectibleRewards = new List<CollectibleReward>();
	public int Weight;
	public bool IsCrownBox;
}
