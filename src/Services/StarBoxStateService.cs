/*
 * Reads and changes the box counts in one StarBoxState given to Init, choosing the field by
 * BoxType and throwing for any other type.
 */
using System;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public class StarBoxStateService
     {
     	StarBoxState starBoxState;

     	public StarBoxStateService()
        {
        }

     	public void Init(StarBoxState starBoxState)
     	{
     		this.starBoxState = starBoxState;
     	}

     	public int GetAmount(BoxType type)
     	{
     		switch (type)
     		{
     			case BoxType.StarBox:
     				return starBoxState.StarBoxes;

     			case BoxType.MasteryBox:
     				return starBoxState.MasteryBoxes;
     		}
     		// Reached for any BoxType other than StarBox and MasteryBox.
     		throw new Exception("Could not get box amount of type " + type);
     	}
     	
     	/// <summary>
     	/// The amount is added as given; with no argument it adds one.
     	/// </summary>
     	public void Add(BoxType type, int amount = 1)
     	{
     		switch (type)
     		{
     			case BoxType.StarBox:
     				starBoxState.StarBoxes += amount;
     				break;
     			case BoxType.MasteryBox:
     				starBoxState.MasteryBoxes += amount;
     				break;
     			default:	
     				throw new Exception("Could not add boxes with type " + type);
     		}
     	}

     	public void Consume(BoxType type)
     	{
			int totalAmount = GetAmount(type);			
     		// An empty or negative stock makes Consume do nothing, so this method never takes a
     		// count below zero; for example 0 star boxes stay 0 and 2 become 1.
     		if (totalAmount <= 0) 
     		{ 
     			return; 
     		}

     		switch(type)
     		{
     			case BoxType.StarBox:
     				starBoxState.StarBoxes -= 1;
     				break;

     			case BoxType.MasteryBox:
     				starBoxState.MasteryBoxes -= 1;
     				break;
     			// An unsupported type already throws in GetAmount above, before this switch.
     			default:	
     				throw new Exception("Could not consume boxes with type " + type);
     		}
     	}

		public void IncreaseCounter()
     	{
     		// Counts independently of owned mastery boxes; ResetMasteryCounter sets it back to 0.
     		starBoxState.MasteryBoxesCount += 1;
     	}

     	public int GetMasteryCounter()
     	{
     		return starBoxState.MasteryBoxesCount;
     	}

     	public void ResetMasteryCounter()
     	{
     		starBoxState.MasteryBoxesCount = 0;
     	}
     }
}
