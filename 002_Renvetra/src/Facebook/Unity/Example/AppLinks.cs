/*
 * Draws buttons that fetch the app link and, on mobile only, the deferred app link.
 */
using Facebook.MiniJSON;
using Facebook.Unity;
using UnityEngine;

namespace Facebook.Unity.Example
{
  internal class AppLinks : MenuBase
  {
    protected override void GetGui()
    {
      if (this.Button("Get App Link"))
      {
        FB.GetAppLink(this.HandleResult);
      }

      // The mobile check comes first, so off mobile the second button is never drawn.
      if (Constants.IsMobile && this.Button("Fetch Deferred App Link"))
      {
        FB.Mobile.FetchDeferredAppLinkData(this.HandleResult);
      }
    }
  }
}
