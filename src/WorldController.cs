using UnityEngine;

/// <summary>
/// The world the trains run through; the rival train is given it.
/// </summary>
public class WorldController : MonoBehaviour
{
}
