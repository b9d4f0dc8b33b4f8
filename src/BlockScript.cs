/*
 * Collects a block's breakable children into destroyedBlocks at Start, skipping helper children
 * with specific names. BallManager removes entries as pieces break and treats an empty list as a
 * cleared block.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockScript : MonoBehaviour
{
    public List<GameObject> destroyedBlocks;
    public GameObject prefabLocations;
    

    // Start is called before the first frame update
    private void Start()
    {
        GettingCountofDestroyedBlocks();
    }
    
    public int GettingCountofDestroyedBlocks()
    {
        // The list is rebuilt from scratch on each call, and the returned count covers only the
        // breakable children.
        destroyedBlocks = new List<GameObject>();
        foreach(Transform child in transform)
        {
            if (child.name != "TopSpikes"&& child.name != "Opening Object" && child.name != "Locations")
                destroyedBlocks.Add(child.gameObject);
        }
        return destroyedBlocks.Count;     
    }
}
