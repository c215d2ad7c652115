/*
 * Makes an object drift within 0.2 units of its starting local position. Each frame it moves by x
 * and y; crossing a bound points that axis back inside, and after one second without crossing it
 * draws a new random velocity.
 */
using System;
using UnityEngine;

public class SmallWisp : MonoBehaviour {

	private float velocity;
	private float xMax;
	private float yMax;
	private float xMin;
	private float yMin;
	private float x;
	private float y;
	private float timer;

	void Start () {
		velocity = UnityEngine.Random.Range(0.0005f, 0.005f);
		x = UnityEngine.Random.Range(-velocity, velocity);
		y = UnityEngine.Random.Range(-velocity, velocity);
		xMax = transform.localPosition.x + 0.2f;
		xMin = transform.localPosition.x - 0.2f;
		yMax = transform.localPosition.y + 0.2f;
		yMin = transform.localPosition.y - 0.2f;
	}

	private void Update() {
		timer = timer + Time.deltaTime;

		if (transform.localPosition.x > xMax){
			x = UnityEngine.Random.Range(-velocity, 0);
			timer = 0;
		}
		if (transform.localPosition.x < xMin){
			x = UnityEngine.Random.Range(0, velocity);
			timer = 0;
		}
		if (transform.localPosition.y > yMax){
			y = UnityEngine.Random.Range(-velocity, 0);
			timer = 0;
		}
		if (transform.localPosition.y < yMin){
			y = UnityEngine.Random.Range(0, velocity);
			timer = 0;
		}

		if (timer > 1f){
			velocity = UnityEngine.Random.Range(0.0005f, 0.005f);
			x = UnityEngine.Random.Range(-velocity, velocity);
			y = UnityEngine.Random.Range(-velocity, velocity);
			timer = 0;
		}
		// The step is per frame, not scaled by deltaTime; at 0.005 and 60 frames a second that is
		// 0.3 units a second.
		transform.localPosition = new Vector3(transform.localPosition.x + x, transform.localPosition.y + y, transform.localPosition.z);
	}
}
