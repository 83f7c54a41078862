using UnityEngine;

public class OnTriggerShader : MonoBehaviour
{
    // True while the held piece overlaps something; Count is how many things it overlaps now.
    public bool IsTrigger;
    int Count;
    public MeshRenderer[] MatsRend;

    void OnTriggerEnter(Collider other)
    {
        Count++;
        IsTrigger = Count > 0;
    }

    void OnTriggerExit(Collider other)
    {
        Count--;
        IsTrigger = Count > 0;
    }

    void Update()
    {
        // Overlap highlight: red while the piece overlaps something, green while it is clear.
        for (int a = 0; a < MatsRend.Length; a++)
        {
            MatsRend[a].materials[0].shader = Shader.Find("Transparent/Diffuse");
            MatsRend[a].materials[0].color = IsTrigger ? new Color(1, 0, 0, 0.5f) : new Color(0, 1, 0, 0.5f);
        }
    }
}
