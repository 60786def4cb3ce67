/*
 * Spins the morphed child while the player moves, turning 20 degrees a frame, clockwise when
 * facing right and anticlockwise otherwise, so the spin speed follows the frame rate.
 */
using UnityEngine;

public class MorphBallSpin : MonoBehaviour
{
    private float rotation_angle;
    private PlayerDirection player_direction;
    public GameObject morphed;
    
    void Awake()
    {
        player_direction = GetComponent<PlayerDirection>();
    }

    void Update()
    {

        if (player_direction.IsMoving())
        {
            if (player_direction.IsFacingRight())
            {

                rotation_angle -= 20.0f;
                // Wraps by jumping to the bound rather than by adding 360: from 10, the angle
                // becomes -10 and then 360, not 350.
                if (rotation_angle < 0.0f)
                {
                    rotation_angle = 360.0f;
                }
            }
            else
            {
                rotation_angle += 20.0f;
                if (rotation_angle > 360.0f)
                {
                    rotation_angle = 0.0f;
                }
            }

            morphed.transform.rotation = Quaternion.AngleAxis(rotation_angle, Vector3.forward);
        }
    }
}
