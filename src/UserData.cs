/*
 * Saves the camera position, the current language code and the list of user inputs, each a key and
 * name pair. Update reads them from the camera, language and game controllers. Apply moves the
 * camera, restores the inputs and switches language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UserData : BaseData
{
	[Serializable]
	public struct UserInput
	{
		public string key;
		public string name;
	}
	
	public string langCode;
	public string lastSaveTime;
	public Vector3 cameraPosition = Vector3.zero;
	public List<UserInput> userInputs = new List<UserInput>();

	public UserData()
	{
		
	}

	public override void Update()
	{
		cameraPosition = (Vector3)CameraController.Instance.GetPosition();
		langCode = Language.CurrentLanguage().ToString().ToLower();
		userInputs = GameController.Instance.GetUserInputDict();
    }

	public override void Apply()
	{
		base.Apply();
		// A zero position is treated as not saved, so the camera stays where it is.
		if (CameraController.Instance != null && cameraPosition != Vector3.zero)
		{
			CameraController.Instance.MoveCameraToPosition(cameraPosition);
		}
		GameController.Instance.SetUserInputDict(userInputs);

		// An empty code keeps the language already active.
		if (!string.IsNullOrEmpty(langCode))
		{
			Language.SwitchLanguage(langCode);
		}
	}
}
