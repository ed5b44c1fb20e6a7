// Stand-in for the VR controller device's API (a device, not rebuilt): the host plays the controller by setting its
// presence, orientation, buttons, joystick and battery; connect and disconnect requests take one frame each step.
using System.Collections.Generic;
using UnityEngine;

public enum VvrConnectionState { Error, Disconnected, Disconnecting, Scanning, Connecting, Connected }

public enum VvrJoystickAction { Neutral, Up, UpLeft, UpRight, Down, DownLeft, DownRight, Left, Right }

public enum VvrButton { Trigger, App, Home }

public static class VvrController
{
    static VvrConnectionState state = VvrConnectionState.Disconnected;
    static readonly HashSet<VvrButton> held = new HashSet<VvrButton>(), down = new HashSet<VvrButton>(), up = new HashSet<VvrButton>();

    /// <summary>Whether a controller is switched on near the device, so that a connect request can succeed.</summary>
    public static bool Present { get; set; }
    public static Quaternion Rotation { get; set; } = Quaternion.identity;
    public static VvrJoystickAction Joystick { get; set; }
    public static float Battery { get; set; } = 100;

    public static VvrConnectionState ConnectionState(int controller = 0) => state;
    public static bool IsConnected(int controller = 0) => state == VvrConnectionState.Connected;
    public static Quaternion Orientation(int controller = 0) => Rotation;
    public static float BatteryLevel(int controller = 0) => Battery;
    public static VvrJoystickAction JoystickAction(int controller = 0) => Joystick;
    public static bool Trigger(int controller = 0) => held.Contains(VvrButton.Trigger);
    public static bool TriggerDown(int controller = 0) => down.Contains(VvrButton.Trigger);
    public static bool TriggerUp(int controller = 0) => up.Contains(VvrButton.Trigger);
    public static bool AppButtonDown(int controller = 0) => down.Contains(VvrButton.App);
    public static bool HomeButton(int controller = 0) => held.Contains(VvrButton.Home);
    public static bool HomeButtonUp(int controller = 0) => up.Contains(VvrButton.Home);

    public static void ConnectRequest(int controller, string address)
    {
        if (state == VvrConnectionState.Disconnected || state == VvrConnectionState.Disconnecting)
        {
            state = VvrConnectionState.Connecting;
        }
    }

    public static void DisconnectRequest(int controller = 0)
    {
        if (state != VvrConnectionState.Disconnected) state = VvrConnectionState.Disconnecting;
    }

    /// <summary>The host presses or releases a button before a frame.</summary>
    public static void SetButton(VvrButton button, bool pressed)
    {
        if (pressed && held.Add(button)) down.Add(button);
        if (!pressed && held.Remove(button)) up.Add(button);
    }

    /// <summary>The controller is switched off or goes out of reach: the link drops.</summary>
    public static void Lose()
    {
        Present = false;
        state = VvrConnectionState.Disconnected;
        held.Clear();
    }

    internal static void EndFrame()
    {
        down.Clear();
        up.Clear();
        // A connect request with no controller in reach comes to nothing: the link stays down.
        if (state == VvrConnectionState.Connecting) state = Present ? VvrConnectionState.Connected : VvrConnectionState.Disconnected;
        else if (state == VvrConnectionState.Disconnecting) state = VvrConnectionState.Disconnected;
    }

    internal static void Reset()
    {
        Lose();
        Rotation = Quaternion.identity;
        Joystick = VvrJoystickAction.Neutral;
        Battery = 100;
    }
}
