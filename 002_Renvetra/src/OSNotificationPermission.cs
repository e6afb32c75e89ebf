/// <summary>
/// Three notification permission states, numbered 0, 1 and 2 in declaration order.
/// </summary>
public enum OSNotificationPermission {
    NotDetermined, Denied, Authorized
}
