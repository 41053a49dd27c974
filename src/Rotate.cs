/*
 * Spins its object about its z axis at speed degrees per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public float speed=10;

    void Start ()
    {
    }


    void Update ()
    {
        transform.Rotate(0,0,Time.deltaTime*speed);
    }
    
}
