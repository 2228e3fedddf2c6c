/*
 * Builds a web mail link for a message id, choosing a read view on mobile and a compose deep link
 * otherwise.
 */
namespace PrinoZa.Client.Utils
{
  public class OutlookManager
  {
    public string GetEmailLink(string id, bool isMobile = false)
    {
      if (isMobile)
      {
        return string.Format("https://outlook.office365.com/owa/?ItemID={0}&exvsurl=1&viewmodel=ReadMessageItem", 
                               id);
      }
      else
      {
        // The id fills both the path and the ItemID query value.
        return string.Format("https://outlook.office365.com/mail/deeplink/compose/{0}?ItemID={0}&exvsurl=1",
                             id);
      }
    }
  }
}
