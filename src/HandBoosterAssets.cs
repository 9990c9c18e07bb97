/*
 * Maps booster types to player assets. Get returns an asset only when one is stored, is not null
 * and has Amount above zero. Otherwise it returns null, so zero stock reads the same as absent.
 */
using System.Collections.Generic;

public class HandBoosterAssets : Dictionary<BoosterType, HandBoosterAsset>
{
    public HandBoosterAssets()
    {
    }

    public HandBoosterAsset Get(BoosterType boosterType)
    {
        HandBoosterAsset asset = null;
        HandBoosterAsset sourceAsset = null;
        if (TryGetValue(boosterType, out sourceAsset) && sourceAsset != null)
        {
            if(sourceAsset.Amount > 0)
            {
                asset = sourceAsset;
            }
        }
        return asset;
    }
}
