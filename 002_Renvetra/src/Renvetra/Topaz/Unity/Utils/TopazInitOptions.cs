namespace Renvetra.Topaz.Unity.Utils {
  /// <summary>
  /// RenvetraID stays null unless set. The other fields default to empty strings.
  /// </summary>
  public class TopazInitOptions
  {
    public string RenvetraID;
    public string GameID = string.Empty;
    public string GameSecret = string.Empty;
    public string AnalyticID = string.Empty;
    public string AnalyticClientSecretKey = string.Empty;
  }
}
