using System.Runtime.Serialization;

namespace WelneVio
{
    /// <summary>
    /// Used for tracking the device orientation over time
    /// </summary>
    [DataContract]
    public enum DeviceOrientation
    {
        /// <summary>
        /// Default value. Usually indicates a parsing error has happened.
        /// </summary>
        [EnumMember]
        None,

        /// <summary>
        /// Normal portrait orientation returned by the device's accelerometer.
        /// </summary>
        [EnumMember]
        Portrait,
        /// <summary>
        /// upside-down portrait orientation returned by the device's accelerometer.
        /// </summary>
        [EnumMember]
        UpsideDown,
        /// <summary>
        /// landscape orientation where the device's home button is on the left returned by the device's accelerometer.
        /// </summary>
        [EnumMember]
        LandscapeLeft,
        /// <summary>
        /// landscape orientation where the device's home button is on the right returned by the device's accelerometer.
        /// </summary>
        [EnumMember]
        LandscapeRight,
        /// <summary>
        /// snap to the side view of the device's accelerometer.
        /// </summary>
        [EnumMember]
        SnapView
    }

    /// <summary>
    /// How severe an analytics value is
    /// </summary>
    public enum MKLogSeverity
    {
        /// <summary>
        /// Low-level logging
        /// </summary>
        Trace,
        /// <summary>
        /// Indicates a system state change
        /// </summary>
        Info,
        /// <summary>
        /// Debug-level verbose events
        /// </summary>
        Debug,
        /// <summary>
        /// Indicates a local exception or other internal system failure
        /// </summary>
        Error,
        /// <summary>
        /// Indicates something really bad has happened
        /// </summary>
        Fatal
    }
}
