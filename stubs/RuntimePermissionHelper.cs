// Stand-in for the Android runtime-permission helper (the device's part, not rebuilt): the host says which
// permissions the user grants; a request asks the user, which pauses the app until the dialog closes.
using System.Collections.Generic;

public static class RuntimePermissionHelper
{
    /// <summary>Permissions the user has granted.</summary>
    public static HashSet<string> Granted { get; } = new HashSet<string>();
    /// <summary>Permissions asked for and not answered yet, oldest first.</summary>
    public static List<string> Requested { get; } = new List<string>();

    public static bool HasPermission(string permission) => Granted.Contains(permission);
    public static void RequestPermission(string[] permissions) => Requested.AddRange(permissions);
}
