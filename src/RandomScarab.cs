/*
 * Animates a one-shot scarab. Start places it at the left or right edge and gives its four parts
 * sprites of a random type and color. It stays put until SetDestination is called, then flies
 * there over about one second while turning to face the target, plays its particles and destroys
 * its object once they stop.
 */
using UnityEngine;
using System.Collections;

public class RandomScarab : MonoBehaviour {

	public GameObject head;
	public GameObject body;
	public GameObject leftWing;
	public GameObject rightWing;
    public GameObject particles;

    private Vector3 startPos;
    private Vector3 desPos;

    private float lerpTimer;
    private bool lerping;

	void Start () {
		// Even odds for the side; only the left start at x -7 is turned by 270 degrees.
		if (Random.value > 0.5) {
			transform.localPosition = new Vector3( -7, 0, -4.5f );
			transform.eulerAngles = new Vector3(0, 0, 270);
		} else {
			transform.localPosition = new Vector3( 7, 0, -4.5f );
		}
        startPos = transform.localPosition;

		int randType = Random.Range(0, 3);
		// Int Range excludes 8, so the default branch never runs and every name gets a color.
		int randColor = Random.Range(0, 8);

		string spriteName = "";
		switch (randType) {
		case 0:
			spriteName += "horizontal_";
			break;
		case 1:
			spriteName += "vertical_";
			break;
		case 2:
			spriteName += "round_";
			break;
		default:
			spriteName += "round_";
			break;
		}
		switch (randColor) {
		case 0:
			spriteName += "blue_";
			break;
		case 1:
			spriteName += "brown_";
			break;
		case 2:
			spriteName += "green_";
			break;
		case 3:
			spriteName += "mushroom_";
			break;
		case 4:
			spriteName += "orange_";
			break;
		case 5:
			spriteName += "pink_";
			break;
		case 6:
			spriteName += "violet_";
			break;
		case 7:
			spriteName += "yellow_";
			break;
		default:
			break;
		}

		// Names combine type, color and part, such as vertical_green_head.
		head.GetComponent<tk2dSprite> ().SetSprite(spriteName + "head");
		body.GetComponent<tk2dSprite> ().SetSprite(spriteName + "body");
		leftWing.GetComponent<tk2dSprite> ().SetSprite(spriteName + "left_wing");
		rightWing.GetComponent<tk2dSprite> ().SetSprite(spriteName + "right_wing");
	}

    private void Update() {
        if (lerping) {
            if (lerpTimer < 1f) {
                // The timer counts seconds, so the flight lasts about one second from
                // SetDestination.
                lerpTimer = lerpTimer + Time.deltaTime;

                transform.localPosition = Vector3.Slerp(startPos, new Vector3(desPos.x, desPos.y, transform.localPosition.z), lerpTimer);
                // Slerp treats the positions as vectors and changes z too, so z is pinned back to
                // -4.5.
                transform.localPosition = new Vector3( transform.localPosition.x, transform.localPosition.y, -4.5f );
                // Heading stops updating after 0.9 of the flight, so the last stretch keeps it
                // instead of following a shrinking offset; the -90 shifts the angle measured from
                // the x axis by a quarter turn.
                if(lerpTimer < 0.9f) {
                    Vector3 relativePos = desPos - gameObject.transform.localPosition;
                    relativePos.Normalize ();
                    float angle = Mathf.Atan2(relativePos.y, relativePos.x) * Mathf.Rad2Deg;
                    transform.rotation = Quaternion.Euler(0, 0, angle-90);
                }
            } else {
                lerping = false;
                particles.GetComponent<ParticleSystem>().Play();
                StartCoroutine(DestroyAfter());
            }
        }
    }

    public void SetDestination(Vector3 des) {
        desPos = des;
        lerpTimer = 0;
        lerping = true;
    }

    IEnumerator DestroyAfter()
    {
        // Waits for the particle system to stop so the burst is not cut short.
        yield return new WaitWhile(() => particles.GetComponent<ParticleSystem>().isPlaying );
        Destroy(this.gameObject);
    }
}
