namespace DravaRio
{
    /// <summary>
    /// The answer to the device registration: how long it took, and the error, if any.
    /// </summary>
    public class RegistrationResponse
    {
        public float duration;
        public string error;
        public string message;
    }
}
