/*
 * Fills the prefab locations taken from the first GameMaster block with randomly chosen prefabs.
 * It first shuffles the location indices into locationOccupied, then draws one prefab index per
 * location into prefabsOccupied, then pairs the two lists by position to instantiate, align, name
 * and parent each object under GameMaster's Holder. ClearingTheList resets the lists so another
 * round can run, and the static instance gives other code access.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomPlacer : MonoBehaviour {

    public static RandomPlacer instance;

    public GameObject[] prefabs;

    Transform prefabLocationParent;
    List<Transform> prefabLocations;

    [HideInInspector] public List<int> locationOccupied;
    [HideInInspector] public List<int> prefabsOccupied;

    public List<GameObject> instantiatedPrefab;

    [HideInInspector] public GameObject diamondGO;


    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        locationOccupied = new List<int>();
        prefabLocations = new List<Transform>();
        instantiatedPrefab = new List<GameObject>();

        GettingPrefablocations();

        CreatingandArrangingPrefabs();
    }

    void GettingPrefablocations() {

        // Needs GameMaster.instance and its blocks[0] to exist by Start; each direct child of that
        // block's prefabLocations becomes a spawn point.
        prefabLocationParent = GameMaster.instance.blocks[0].GetComponent<BlockScript>().prefabLocations.transform;

        foreach (Transform child in prefabLocationParent) {
            prefabLocations.Add(child);
        }
    }

    public void ClearingTheList() {
        // Only the lists are emptied; objects already spawned stay in the scene under Holder.
        prefabLocations.Clear();
        locationOccupied.Clear();
        prefabsOccupied.Clear();
        instantiatedPrefab.Clear();

        GettingPrefablocations();
    }

    public void CreatingandArrangingPrefabs()
    {

        // Rejection sampling: an index already drawn is retried by stepping i back, so the loop
        // ends with every index exactly once, e.g. 3 locations might yield 2, 0, 1; draws grow
        // costlier near the end.
        for (int i = 0; i < prefabLocations.Count; i++)
        {
            int randomIndex = Random.Range(0, prefabLocations.Count);
            if (locationOccupied.Contains(randomIndex))
            {
                i--;
            }
            else
            {
                locationOccupied.Add(randomIndex);
            }
        }

        for (int j = 0; j < prefabLocations.Count; j++)
        {
            // The int overload of Random.Range excludes the upper bound, so indices run from 0 to
            // prefabs.Length - 1 and may repeat.
            var randomIndex = Random.Range(0, prefabs.Length);
            prefabsOccupied.Add(randomIndex);
        }

        for (int k = 0; k < prefabLocations.Count; k++)
        {
            GameObject tempPrefab = Instantiate(prefabs[prefabsOccupied[k]]);

            //for alignment
            switch (prefabsOccupied[k]) {

                case 0:
                    tempPrefab.transform.position = prefabLocations[locationOccupied[k]].position + new Vector3(0,0.1f,0);
                    tempPrefab.transform.rotation = Quaternion.identity;
                    tempPrefab.AddComponent<Animations>();
                    tempPrefab.GetComponent<Animations>().animatedGO = tempPrefab;
                    tempPrefab.name = "Diamond";
                    break;

                case 1:
                    tempPrefab.transform.position = prefabLocations[locationOccupied[k]].position;
                    tempPrefab.transform.rotation = Quaternion.identity;
                    tempPrefab.name = "ExtraPoint";
                    break;

                case 2:
                    tempPrefab.transform.position = prefabLocations[locationOccupied[k]].position;
                    tempPrefab.transform.rotation = Quaternion.identity;
                    tempPrefab.AddComponent<Animations>();
                    tempPrefab.GetComponent<Animations>().animatedGO = tempPrefab;
                    tempPrefab.name = "triangle";
                    break;

                case 3:
                    tempPrefab.transform.position = prefabLocations[locationOccupied[k]].position;
                    tempPrefab.transform.rotation = prefabLocations[locationOccupied[k]].rotation;
                    tempPrefab.name = "Obstacle 1";

                    break;

                case 4:
                    tempPrefab.transform.position = prefabLocations[locationOccupied[k]].position + new Vector3(0, -0.06f, 0);
                    tempPrefab.transform.rotation = prefabLocations[locationOccupied[k]].rotation;
                    tempPrefab.AddComponent<Animations>();
                    tempPrefab.GetComponent<Animations>().animatedGO = tempPrefab;
                    tempPrefab.name = "Obstacle 2";
                    break;

                case 5:
                    tempPrefab.transform.position = prefabLocations[locationOccupied[k]].position + new Vector3(0, -0.05f, 0);
                    tempPrefab.transform.rotation = prefabLocations[locationOccupied[k]].rotation;
                    tempPrefab.AddComponent<Animations>();
                    tempPrefab.GetComponent<Animations>().animatedGO = tempPrefab;
                    tempPrefab.AddComponent<wallAnimator>();
                    // Makes the spawned wall swing 15 degrees each way from its placed yaw.
                    tempPrefab.GetComponent<wallAnimator>().endingAngle = 15f;
                    tempPrefab.name = "Obstacle 3";
                    break;

            }

            // Parenting after placement keeps the world pose set above.
            tempPrefab.transform.parent = GameMaster.instance.Holder.transform;
            instantiatedPrefab.Add(tempPrefab);

        }



    }


}
