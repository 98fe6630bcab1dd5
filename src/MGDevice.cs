using UnityEngine;

public static class MGDevice {

    public static UnityEngine.Rendering.GraphicsDeviceType graphicsApi {
        get { return SystemInfo.graphicsDeviceType; }
    }
}
