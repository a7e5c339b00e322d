using System;
using UnityEngine;

namespace DravaRio
{
    /// <summary>
    /// The SDK's state the trackers read: the app's keys (wired in the scene), the device id and test
    /// flag, and the player's properties. No registration server is reached, so
    /// OnDeviceRegistrationComplete is never raised.
    /// </summary>
    public class DravaRioSDK : MonoBehaviour
    {
        public enum IapTrackingTypes
        {
            Success,
            SuccessAutoDetermineTestMode,
            Test,
            PurchaseFailed,
            VerificationFailed
        }

        public enum CSEventNames { }
        public enum AdEventNames { }
        public enum AdTypes { }

        public static DravaRioSDK Instance;

        public static event Action<RegistrationResponse> OnDeviceRegistrationComplete;
        public static readonly PlayerProperties PlayerProperties = new PlayerProperties();
        public static bool SwrveInitiaized;

        public AppConfig AppConfig;
        public string Tpdid;
        public bool IsTestDevice;

        void Awake()
        {
            Instance = this;
        }
    }
}
