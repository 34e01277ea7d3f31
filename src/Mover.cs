using UnityEngine;

public class Mover : MonoBehaviour 
{
    public float speed;

    void Start()
    {
        // Velocity is set once at start, along the object's up axis, its forward in 2D.
        rigidbody2D.velocity = transform.up * speed;
    }

}
