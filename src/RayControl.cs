using UnityEngine;

public class RayControl : MonoBehaviour
{
    public Transform PosSpawn;

    void Update()
    {
        // The held piece follows the spawn point in front of the player, at its own height.
        transform.position = new Vector3(PosSpawn.position.x, transform.position.y, PosSpawn.position.z);
    }
}
