using UnityEngine;

public class RestorePurchasesPopup : ManagedWindow
{
	public GameObject textSuccessful;
	public GameObject textFailed;

	/// <summary>
	/// Sets the successful.
	/// </summary>
	public void SetTextSuccessful()
	{
		// Exactly one result text is visible after either call.
		textFailed.SetActive(false);
		textSuccessful.SetActive(true);
	}

	/// <summary>
	/// Sets the failed.
	/// </summary>
	public void SetTextFailed()
	{
		textFailed.SetActive(true);
		textSuccessful.SetActive(false);
	}
}
