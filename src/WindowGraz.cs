/*
 * Has no members; its enabled flag is off on previews and switched on for placed windows.
 */
using UnityEngine;

public class WindowGraz : MonoBehaviour
{
}
