/*
 * Holds only the inventory panel, which Scene.Build's pass fills.
 */
using UnityEngine;

public class PilesosAndScrebok : MonoBehaviour
{
    public GameObject InterfaceInventory;
}
