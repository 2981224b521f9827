using UnityEngine;

public static class LayerMaskUtil
{
    /// <summary>
    /// The mask that selects only the named layer, for the physics queries.
    /// </summary>
    public static int GetLayerMask(string layerName)
    {
        return LayerMask.GetMask(layerName);
    }
}
