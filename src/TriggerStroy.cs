using UnityEngine;

public class TriggerStroy : MonoBehaviour
{
    // True while the player stands in this empty lot's build zone.
    public bool IsTrigger;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            IsTrigger = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            IsTrigger = false;
        }
    }
}
