/*
 * Moves a UI object toward target points inside a circle sized from the smaller screen side,
 * picking a new target when it gets close. With a pointOfInterest the targets circle around it,
 * and without one they are random offsets around the origin.
 */
using UnityEngine;

public class RandomMoving : MonoBehaviour
{
		

	public bool moving = true;
	float radius;
	public Vector2 startPosition;
	public Vector2 randomPosition;
	public Transform pointOfInterest;
	float speed = 2f;

	public float newAngle;

	void Start ()
	{
		startPosition = transform.localPosition;
		// Integer division: on a 1080x1920 screen the width is smaller, giving a radius of 270.
		if (Screen.width < Screen.height)
		{
			radius = Screen.width / 4;
		}
		else
		{
			radius = Screen.height / 4;
		}
		newAngle = Random.Range(0f, 360f);
		GetRandomPosition ();
	}

	void Update ()
	{
		if (moving)
		{

			// Each frame covers a fixed fraction of the remaining gap, about 3% at 60 fps (2 ×
			// 1/60), so the motion slows as it nears the target.
			transform.localPosition = Vector2.Lerp (transform.localPosition, randomPosition, speed * Time.deltaTime);

			// The 10-unit threshold switches to a new target before the slowing approach stalls.
			if (Vector2.Distance (transform.localPosition, randomPosition) < 10f)
			{
				GetRandomPosition ();
			}
		}
	}

	void GetRandomPosition ()
	{
		float posX = 0;
		float posY = 0;
		if (pointOfInterest != null)
		{
			// With a radius of 270, targets lie 180 units from the point of interest.
			float newX = Mathf.Cos (newAngle) * radius/1.5f;
			float newY = Mathf.Sin (newAngle) * radius/1.5f;
			posX = pointOfInterest.localPosition.x + newX;
			posY = pointOfInterest.localPosition.y + newY;
			// The integer Range gives 120 to 219 degrees, which are converted to radians so each
			// new target lands roughly across the circle.
			newAngle += Random.Range (120, 220)*Mathf.Deg2Rad;
			
		}
		else
		{
			posX = Random.RandomRange (-radius, radius);
			posY = Random.Range (-radius, radius);
		}

		randomPosition.x = posX;
		randomPosition.y = posY;
		
	}

}
