/*
 * Animates a loading bar: while startLoad is set, each Update adds 0.07 to a 0–100 counter and
 * sets fillAmount to counter/100, so a full run takes about 1429 frames (roughly 24 s at 60 fps).
 * On reaching 100 it stops and invokes the registered callback once. Show clears that callback, so
 * SetLoadingOverCallback must be called after Show.
 */
using UnityEngine;
using UnityEngine.UI;
public class LoadingProgressView : MonoBehaviour
{
	public delegate void OnLoadingOverAction();

	public Image loadingValue;

	public Text loadingText;

	private bool startLoad;

	private float curProgressValue;

	private float maxProgressValue = 100f;

	public LoadingProgressView.OnLoadingOverAction onLoadingOverAction;

	private void Start()
	{
	}

	private void Update()
	{
		if (startLoad)
		{
			if (curProgressValue < maxProgressValue)
			{
				curProgressValue += 0.07f;
				loadingValue.fillAmount = curProgressValue / maxProgressValue;
			}
			if (curProgressValue >= maxProgressValue)
			{
				startLoad = false;
				if (onLoadingOverAction != null)
				{
					onLoadingOverAction();
				}
			}
		}
	}

	public void SetLoadingOverCallback(LoadingProgressView.OnLoadingOverAction action)
	{
		onLoadingOverAction = action;
	}

	public void Show()
	{
		base.gameObject.SetActive(value: true);
		onLoadingOverAction = null;
		startLoad = true;
	}

	public void Hide()
	{
		curProgressValue = 0f;
		startLoad = false;
		loadingValue.fillAmount = 0f;
		base.gameObject.SetActive(value: false);
	}

	public void ControlLoading(bool isLoading)
	{
		startLoad = isLoading;
	}

	public void SetLoadingText(string content)
	{
		loadingText.text = content;
	}

	public void CompleteLoadingEmm()
	{
		startLoad = false;
		curProgressValue = 0f;
		// Leaves the bar drawn full but zeroes the counter, so a later ControlLoading(true)
		// restarts from empty on the next frame.
		loadingValue.fillAmount = 1f;
	}
}
