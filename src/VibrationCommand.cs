/*
 * Makes the handheld device vibrate only when the player's settings have vibration on. Development
 * builds also log the setting's current value first.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class VibrationCommand : Command
{
    [Inject] 
    public TabTale.SettingsStateModel settingsStateModel {
        get;
        set;
    }

	public VibrationCommand ()
	{
	}

    override public void Execute()
    {
        if (Debug.isDebugBuild)
        {
            UnityEngine.Debug.Log ("vibration command: vibrationOn = " + settingsStateModel.VibrationOn ());
        }

        if (settingsStateModel.VibrationOn ())
        {
            Handheld.Vibrate ();
        }
    }
}
