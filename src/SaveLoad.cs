/*
 * Keeps placed pieces in PlayerPrefs as a numbered list. OnSaveObject appends one record (name,
 * position, Y angle) at index CountObject and raises the count. Start replays the list: it clones
 * the catalogue prefab that has the saved name and turns the preview copy into a fixed piece.
 * _ControlBuilds.Items must be set before Start runs.
 */
using UnityEngine;

public class SaveLoad : MonoBehaviour
{
    public ControlBuilds _ControlBuilds;

    void Start()
    {
        // Puts back every placed piece that OnSaveObject recorded, in the form Spawn leaves it.
        for (int a = 0; a < PlayerPrefs.GetInt("CountObject"); a++)
        {
            // Names are stored without "(Clone)", so they match the prefab names in the catalogue.
            string NameObject = PlayerPrefs.GetString("NameObject" + a);
            for (int b = 0; b < _ControlBuilds.Items.Length; b++)
            {
                for (int c = 0; c < _ControlBuilds.Items[b].ItemClass.Length; c++)
                {
                    GameObject Prefab = _ControlBuilds.Items[b].ItemClass[c].Prefab;
                    // Every prefab with that name is cloned, so two catalogue entries with the
                    // same name would restore two pieces.
                    if (Prefab.name == NameObject)
                    {
                        Vector3 Pos = new Vector3(PlayerPrefs.GetFloat("PosX" + a), PlayerPrefs.GetFloat("PosY" + a), PlayerPrefs.GetFloat("PosZ" + a));
                        // Only the Y angle is stored, so any X or Z tilt is lost.
                        GameObject Ins = Instantiate(Prefab, Pos, Quaternion.Euler(0, PlayerPrefs.GetFloat("RotY" + a), 0));
                        // Without RayControl the copy no longer follows the spawn point.
                        Destroy(Ins.GetComponent<RayControl>());
                        OnTriggerShader InsShader = Ins.GetComponent<OnTriggerShader>();
                        // Disabled so its Update stops painting the overlap colours over the
                        // shader set below.
                        InsShader.enabled = false;
                        for (int d = 0; d < InsShader.MatsRend.Length; d++)
                        {
                            InsShader.MatsRend[d].materials[0].shader = Shader.Find("Mobile/Diffuse");
                        }

                        if (Ins.tag == "PolGraz")
                        {
                            Ins.GetComponent<WindowGraz>().enabled = true;
                        }

                        Ins.layer = 0;
                        if (Ins.GetComponent<Collider>())
                        {
                            // A solid collider, so later previews, which are triggers, register an
                            // overlap with it.
                            Ins.GetComponent<Collider>().isTrigger = false;
                        }

                        if (Ins.GetComponent<MeshCollider>())
                        {
                            Ins.GetComponent<MeshCollider>().convex = false;
                        }

                        // The prefab is an inactive preview, and the copy starts inactive too.
                        Ins.SetActive(true);
                    }
                }
            }
        }
    }

    public void OnSaveObject(GameObject _object)
    {
        // With a count of 0 this writes NameObject0, PosX0 and the rest, then sets CountObject to
        // 1.
        int a = PlayerPrefs.GetInt("CountObject");
        PlayerPrefs.SetString("NameObject" + a, _object.name.Replace("(Clone)", ""));
        PlayerPrefs.SetFloat("PosX" + a, _object.transform.position.x);
        PlayerPrefs.SetFloat("PosY" + a, _object.transform.position.y);
        PlayerPrefs.SetFloat("PosZ" + a, _object.transform.position.z);
        PlayerPrefs.SetFloat("RotY" + a, _object.transform.eulerAngles.y);
        PlayerPrefs.SetInt("CountObject", a + 1);
    }
}
