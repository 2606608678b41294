/*
 * Object pool: Recycle parks objects disabled under this transform, and Spawn reuses the first
 * parked child that has the prefab's tag, or else instantiates a new one.
 */
using UnityEngine;

public class Recycler : MonoBehaviour
{
    public static Recycler Instance;

    void Start ()
    {
        // Set in Start, so callers need this Start to have run before they spawn.
        Instance = this;
	}
	
	public GameObject Spawn(GameObject prefab, Vector3 position,  Transform parent = null)
    {
        GameObject spawnedGameObject = null;

        if (prefab.tag != null)
        {
            foreach (Transform child in transform)
            {
                if (child.CompareTag(prefab.tag))
                {
                    spawnedGameObject = child.gameObject;
                    break;
                }
            }

            // A reused object gets the new position and parent but keeps its previous rotation.
            if (spawnedGameObject != null)
            {
                spawnedGameObject.transform.position = position;
                spawnedGameObject.transform.SetParent(parent);
                spawnedGameObject.SetActive(true);

                return spawnedGameObject;
            }
        }

        return Instantiate(prefab, position, Quaternion.identity, parent);
    }

    public void Recycle(GameObject gameObject)
    {
        gameObject.transform.SetParent(transform);
        gameObject.SetActive(false);
    }
}
