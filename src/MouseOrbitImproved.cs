/*
 * Orbits the camera around a point on the player. Once GameController reports player init, the
 * target is looked up. Each Orbit call then turns yaw and pitch by the input and places the camera
 * at the current distance behind the target along its view direction.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class MouseOrbitImproved : MonoBehaviour
{
	public Transform target;

	private float x = 0.0f;
	private float y = 0.0f;

    public float xSpeed = 120f;
    public float ySpeed = 120f;

    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;

    public float distanceMin = 0.5f;
    public float distanceMax = 15f;

    private float distance = 5.0f;

    void Start()
    {
        if (GameController.SharedController())
        {
            GameController.SharedController().onInitPlayer += OnPlayerInit;
        }
    }

    void OnPlayerInit(bool isOnlineGame)
    {
        // Unsubscribes first so the lookup runs only for the first player init.
        GameController.SharedController().onInitPlayer -= OnPlayerInit;

        target = GameController.SharedController().player.transform.Find("AttackCheckCollider").Find("CameraCenter");
    }

    public void Orbit(float xValue, float yValue)
    {
        // Zero yaw and pitch mean no orbit yet, so the angles and distance are seeded from the
        // camera's current pose; the target must be set before this runs.
        if (x == 0f && y == 0f)
        {
            x = this.transform.eulerAngles.y;
            y = this.transform.eulerAngles.x;

            distance = Vector3.Distance(this.transform.position, target.position);
        }

        // Yaw speed grows with distance: an input of 1 at distance 5 turns 1*120*5*0.02 = 12
        // degrees. Pitch turns 2.4 degrees for the same input and is clamped to -20..80.
        x += xValue * xSpeed * distance * 0.02f;
        y -= yValue * ySpeed * 0.02f;

        y = ClampAngle(y, yMinLimit, yMaxLimit);

        Quaternion rotation = Quaternion.Euler(y, x, 0);
        Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
        Vector3 position = rotation * negDistance + target.position;

        transform.rotation = rotation;
        transform.position = position;
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        // Wraps once by 360 and then clamps; for example, -370 becomes -10, which already lies
        // inside -20..80.
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
}
