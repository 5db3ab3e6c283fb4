/*
 * Makes a mesh's tint alpha pulse: every durationFrame frames it steps by speed and reverses
 * direction at 0 and 1.
 */
using UnityEngine;

//闪光特效
public class BlinkScript : MonoBehaviour
{	
    //最大频率
    public float speed = 1f;

    public int durationFrame = 4;

	private Material material;

	private int frame;

	// Use this for initialization
	void Start ()
	{
			material = gameObject.GetComponent<MeshRenderer> ().material;
	}
	
	// Update is called once per frame
	void Update ()
	{
			if(null != material){
				// Frame 0 steps at once; a durationFrame of zero makes the modulo throw.
				if (frame++ % durationFrame == 0) {
					Color col = material.GetColor ("_TintColor");
					float a = col.a + speed;

					if (a >= 1f) {
						a = 1f;
						speed = -speed;
					} else if (a <= 0f) {
						speed = -speed;
						a = 0;
					}
					material.SetColor ("_TintColor", new Color (col.r, col.g, col.b, a));
				}
			}
	}

	void OnDestroy ()
	{
			Destroy (material);
	}
}
