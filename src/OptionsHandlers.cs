/*
 * Options-screen buttons forward a fixed OptionButtons value to Options.instance. Pressing Return
 * while the options object is active counts as an EnterPassword click.
 */
using UnityEngine;

public class EnterButtonHandler : MonoBehaviour
{
	private OptionButtons button = OptionButtons.EnterPassword;

	void Start()
	{
		
	}

    private void OnButtonClicked()
    {
        Options.instance.OnOptionButtonClicked(button);
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return) && Options.instance.go_this.activeSelf)
            OnButtonClicked();
    }
}

public class OptionButtonHandler : MonoBehaviour
{
    public OptionButtons button;

    void Start()
    {

    }

    private void OnButtonClicked()
    {
        Options.instance.OnOptionButtonClicked(button);
    }
}
