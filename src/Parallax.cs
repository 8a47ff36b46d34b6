/*
 * Moves a sprite by parallaxEffect times the camera's x and follows the camera's y, shifting its
 * start by one sprite width whenever the camera passes it, so it tiles endlessly.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
	private float length, startpos;
	private GameObject cam;
	public float parallaxEffect;

	private void Start()
	{
		cam = Camera.main.gameObject;
		startpos = transform.position.x;
		length = GetComponent<SpriteRenderer>().bounds.size.x;
	}

	private void Update()
	{
		float temp = (cam.transform.position.x * (1 - parallaxEffect));
		float distance = (cam.transform.position.x * parallaxEffect);

		transform.position = new Vector3(startpos + distance, cam.transform.position.y, transform.position.z);
		
		if (temp > startpos + length) startpos += length;
		else if (temp < startpos - length) startpos -= length;
	}
}
