/*
 * Opens the device's mail client with a customer-service message prefilled with game ID, title,
 * stored user ID and device details.
 */
using System;
using UnityEngine;


namespace Renvetra.Topaz.Unity.Managers
{
	[System.Serializable]
	public class SupportManager
	{
		
		public SupportManager()
		{
		}
		
		public void SendAuthenticatedCSEmail()
		{
			string email = "cs@studio.example";
			string subjectEncoded = EscapeString("Renvetra Customer Service");
			// The user ID comes from PlayerPrefs and is empty when the key is absent.
			string bodyEncoded = EscapeString (
				"Halo Renvetra!\n\n" +
				"[Masukkan pesan dan masalahmu di sini, cobalah untuk menjelaskan se - detil mungkin agar kami dapat membantumu dengan lebih cepat:) ]\n\n" +
				"Game Info:\n" +
				"- Game ID: " + Topaz.GameId + "\n" +
				"- Game Title: " + Application.productName + "\n" + 
				"\n" + 
				"User ID: " + PlayerPrefs.GetString("gems-userid", string.Empty) + "\n" +
				"\n"+
				"Device Info:\n" +
				"- Device Model: " + SystemInfo.deviceModel + "\n" +
				"- Device Type: " + SystemInfo.deviceType + "\n" +
				"- Operating System: " + SystemInfo.operatingSystem + "\n" +
				"- OS Manufacture: " + SystemInfo.operatingSystemFamily + "\n" +
				"- System Memory Size: " + SystemInfo.systemMemorySize + " MB");
			
			Application.OpenURL("mailto:" + email + "?subject=" + subjectEncoded + "&body=" + bodyEncoded);
			
		}
		
		/// <summary>
		/// EscapeURL encodes spaces as "+", which a mailto body shows literally, so they become
		/// %20; for example "Renvetra Customer Service" becomes "Renvetra%20Customer%20Service".
		/// </summary>
		private string EscapeString(string url)
		{
			return WWW.EscapeURL(url).Replace("+", "%20");
		}
		
	}
}
