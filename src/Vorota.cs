using UnityEngine;

/// <summary>
/// Marker component; empty Start and Update mean behaviour comes from elsewhere.
/// </summary>
public class Vorota : MonoBehaviour
{
    public int id;
    public Path pt;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
