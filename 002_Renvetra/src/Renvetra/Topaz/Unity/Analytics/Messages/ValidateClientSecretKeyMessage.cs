/*
 * Analytics ID and client secret key pair carried as one message.
 */
namespace Renvetra.Topaz.Unity.Analytics.Messages
{
	public class ValidateClientSecretKeyMessage
	{
		public string AnalyticID { get; set; }
		public string ClientSecretKey { get; set; }
	}
}
