/*
 * Screen base whose Back reveals parentContainer and hides itself; the Android back key triggers
 * Back.
 */
using UnityEngine;

public abstract class ContainerBase : MonoBehaviour
{
	public GameObject parentContainer;

	public virtual void Back()
	{
		parentContainer.SetActive(true);

		gameObject.SetActive(false);
	}

	private void Update()
	{
		if(Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
		{
			Back();
		}
	}
}
