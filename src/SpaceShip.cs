/*
 * Makes the ship hover. Each frame, Update adds a sine bob to targetPos and places the transform
 * there, while GoAway and ComeIn start coroutines that slide targetPos up past y 6 or down below y
 * 4.2 at one unit per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class SpaceShip : MonoBehaviour
{
	private static SpaceShip instance;

	public static SpaceShip Instance()
	{
		return instance;
	}

	public Vector3 targetPos = new Vector3(1.2f, 4.2f, 19f);

	public float waveV = 1f;

	// Start is called before the first frame update
	void Start()
	{
		if (instance == null)
		{
			instance = this;
		}
		// Begins raised at y 6, so ComeIn is what brings the ship down.
		targetPos = new Vector3(1.2f, 6f, 19f);
	}

	[ContextMenu("离开")]
	public void GoAway()
	{
		StartCoroutine(MoveUp());
	}

	[ContextMenu("进入")]
	public void ComeIn()
	{
		StartCoroutine(MoveDown());
	}



	IEnumerator MoveDown()
	{
		while (true)
		{
			targetPos -= Vector3.up * Time.deltaTime * 1;
			if (targetPos.y < 4.2f)
			{
				yield break;
			}
			yield return null;
		}
	}

	IEnumerator MoveUp()
	{
		while (true)
		{
			targetPos += Vector3.up * Time.deltaTime * 1;
			if (targetPos.y > 6f)
			{
				yield break;
			}
			yield return null;
		}
	}
	// Update is called once per frame
	void Update()
	{
		// The vertical speed is sin(time)*waveV, so the offset swings by about waveV around the
		// path.
		targetPos += Vector3.up * Mathf.Sin(Time.time * 1) * waveV * Time.deltaTime;
		transform.position = targetPos;
	}
}
