/*
 * Command data for a background change: image name and id, CG and cross-fade flags, fade delay and
 * a wait flag.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

[Serializable]
public class ChangeBG : Command
{
	public bool WaitUntilFinished;

	public string BackgroundName;
	public string BackgroundId;
	public bool IsCG;
	public bool IsCrossFade;
	public float FadeDelay;
}
