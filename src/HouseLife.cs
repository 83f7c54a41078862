/*
 * Makes the first material of the assigned renderer fully transparent white when the object
 * starts.
 */
using UnityEngine;

public class HouseLife : MonoBehaviour
{

    public MeshRenderer _MeshRenderer1;
    public float FadeA;
    void Start()
    {
        _MeshRenderer1.materials[0].color = new Color(1, 1, 1, 0);
    }


    void Update()
    {
    }
}
