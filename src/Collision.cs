/*
 * Hides the object on Start. Activate shows it and, if a prefab is set, creates the prefab at this
 * position with no rotation. DeActivate hides the object and drops the reference without
 * destroying the created instance.
 */
using UnityEngine;

public class Collision : MonoBehaviour
{
    public GameObject collisionPrefab;

    private GameObject spawnedCollision;

    void Start()
    {
        Reset();
    }

    public void Reset()
    {
        DeActivate();
    }

    public void Activate()
    {
        gameObject.SetActive(true);
        if (collisionPrefab != null)
        {
            spawnedCollision = Instantiate(collisionPrefab, transform.position, Quaternion.Euler(0, 0, 0)) as GameObject;
        }
    }

    public void DeActivate()
    {
        gameObject.SetActive(false);
        spawnedCollision = null;
    }
}
