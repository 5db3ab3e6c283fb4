/*
 * Returns the object tagged UITopCanvas, or, when none is found, loads the View/UITopCanvas
 * prefab, instantiates it and keeps it across scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class TopCanvasScript : MonoBehaviour {

	static GameObject Canvas = null;

	void Start () {
	}
	
	public static GameObject GetCanvas()
	{
		try
		{Canvas=GameObject.FindGameObjectWithTag("UITopCanvas");
		}
		catch (System.Exception) {
		}
		if (Canvas == null) {
			GameObject goObject = Resources.Load ("View/UITopCanvas") as GameObject ;
			Canvas = GameObject.Instantiate (goObject);
			Object.DontDestroyOnLoad(Canvas);
		} 
		return Canvas;
	}


}
