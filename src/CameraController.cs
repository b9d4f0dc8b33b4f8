/*
 * Follows the Player-tagged object downward only, keeping the starting vertical gap and the
 * starting x and z.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    Transform _player;
    Vector3 initialPos;
    float deltaY;

    void Start()
    {
        _player = GameObject.FindGameObjectWithTag("Player").transform;

        initialPos = transform.position;

        deltaY = _player.position.y - initialPos.y;

    }

    void LateUpdate()
    {
        float playerNewYPos = _player.position.y;

        // With the camera starting 3 above the player (deltaY -3), a player dropping to 4 passes
        // this test and puts the camera at 7.
        if (transform.position.y + deltaY > playerNewYPos)
        {
            initialPos.y = playerNewYPos - deltaY;
            transform.position = initialPos;
        }
    }
}
