// Stand-in for the Facebook SDK's example menu base (MenuBase, LogView, Constants; the plug-in is not on this
// machine): no GUI is drawn; a call to GetGui presses each button it asks for, and results go to the log.
using UnityEngine;

namespace Facebook.Unity.Example
{
    internal abstract class MenuBase : MonoBehaviour
    {
        protected string Status { get; set; }

        protected abstract void GetGui();

        /// Stands in for a pressed GUI button: prints the label and answers true.
        protected bool Button(string label)
        {
            Debug.Log("[Facebook example] button: " + label);
            return true;
        }

        protected void HandleResult(IResult result)
        {
            if (result == null)
            {
                Status = "Null Response";
            }
            else if (!string.IsNullOrEmpty(result.Error))
            {
                Status = "Error Response: " + result.Error;
            }
            else if (result.Cancelled)
            {
                Status = "Cancelled Response: " + result.RawResult;
            }
            else
            {
                Status = "Success Response: " + result.RawResult;
            }
            LogView.AddLog(Status);
        }
    }

    internal static class LogView
    {
        public static void AddLog(string log)
        {
            Debug.Log("[Facebook example] " + log);
        }
    }

    internal static class Constants
    {
        /// The device stand-in is an Android phone.
        public static bool IsMobile { get { return true; } }
    }
}
