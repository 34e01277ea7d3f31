using UnityEngine;

public class Mover : MonoBehaviour 
{
    public float speed;

    void Start()
    {
        // Velocity is set once at start.
        rigidbody2D.velocity = transform.forward * speed;
    }

}
