/*
 * Moves a 2D body from player input and keeps it inside fixed screen bounds. Update turns input
 * into per-axis speeds: from the joystick when the drag setting is on and a joystick is assigned,
 * otherwise from the InputMonoBehaviour on the same object. FixedUpdate applies those speeds as
 * velocity.
 */
using UnityEngine;

public class ObjectMover : MonoBehaviour 
{
    public bool horizontal = true;
    public bool vertical = true;
    public float speed = 20f;
    public EasyJoystick joyStick;

    private float xSpeed;
    private float ySpeed;
    private InputMonoBehaviour input;

    void Awake()
    {
        input = transform.GetComponent<InputMonoBehaviour>();
    }

    void Update ()
    {
	    if (ApplicationData.instance.userSetting.useDrag && joyStick != null)
        {
            // A disabled axis is never written, so it keeps its last speed, which starts at 0.
            if (horizontal)
            {
                xSpeed = joyStick.JoystickAxis.x * speed;
            }
            if (vertical)
            {
                ySpeed = joyStick.JoystickAxis.y * speed;
            }
	    }
        else
        {
            if (horizontal)
            {
                xSpeed = input.GetHorizontal () * speed;
            }
            if (vertical)
            {
                ySpeed= input.GetVertical() * speed;
            }
        }

    }

    void FixedUpdate ()
    {
        // The position is clamped after the velocity is set, so the body is snapped back in: x
        // stays within ±1.96, and y stays between the boundary minimum and 4.105.
        rigidbody2D.velocity = new Vector2(xSpeed, ySpeed);

        //limit player from running out of view
   
        transform.position = new Vector2(Mathf.Clamp(transform.position.x, -1.96f, 1.96f), 
                                         Mathf.Clamp(transform.position.y, Constants.Boundary.getYMinDragAdjusted(), 4.105f));

    }



}
