using System;

namespace Zennotia.CalApp.Common
{
    /// <summary>
    /// "Locating log type" enum type.
    /// </summary>
    public enum MarkerType : int
    {
        /// <summary>Power line marker.</summary>
        [Description(ShortDescription = "Power, Red, 169.8kHz")]
        Power = 1,
        /// <summary>Water pipe marker.</summary>
        [Description(ShortDescription = "Water, Blue, 145.7kHz")]
        Water = 2,
        /// <summary>Sanitary pipe marker.</summary>
        [Description(ShortDescription = "Sanitary, Green, 121.6kHz")]
        Sanitary = 3,
        /// <summary>Telephone cable marker.</summary>
        [Description(ShortDescription = "Telephone, Orange, 101.4kHz")]
        Telephone = 4,
        /// <summary>Gas pipe marker.</summary>
        [Description(ShortDescription = "Gas, Yellow, 83.0kHz")]
        Gas = 5,
        /// <summary>Cable TV marker.</summary>
        [Description(ShortDescription = "Cable TV, Black&Orange, 77.0kHz")]
        CATV = 6,
        /// <summary>Non-potable water pipe marker.</summary>
        [Description(ShortDescription = "Non-Potable Water, Purple, 66.35kHz")]
        NPWater = 7,
        /// <summary>Europe power line marker.</summary>
        [Description(ShortDescription = "Power EU, Red&Blue 134.0kHz")]
        PowerEU = 8
    }

    /// <summary>
    /// "Marker event trigger" enum type.
    /// </summary>
    public enum MarkerTrigger:byte{
        /// <summary>Push button trigger marker.</summary>
        [Description (ShortDescription="Depth")]
        PushButton = 1,
        /// <summary>Timer trigger marker.</summary>
        [Description(ShortDescription = "Timer")]
        Timer = 2,
        /// <summary>Manual trigger marker.</summary>
        [Description(ShortDescription = "Mark Depth")]
        Mark = 3,
        /// <summary>Read trigger marker.</summary>
        [Description(ShortDescription = "Read")]
        Read = 4,
        /// <summary>Mark read trigger marker.</summary>
        [Description(ShortDescription = "Mark Read")]
        MarkRead = 5,
        /// <summary>Write trigger marker.</summary>
        [Description(ShortDescription = "Write")]
        Write = 6,
        /// <summary>Mark write trigger marker.</summary>
        [Description(ShortDescription = "Mark Write")]
        MarkWrite = 7,
    }


    /// <summary>
    /// "Marker type" enum type.
    /// </summary>
    public enum MarkerModel:int {
        /// <summary> Not specified. </summary>
        [Description(ShortDescription = "NA")]
        NA = 0,
        /// <summary> R5 Marker. </summary>
        [Description(ShortDescription = "Omnimarker")]
        Omnimarker = 1,
        /// <summary> eScope Marker. </summary>
        [Description(ShortDescription = "3M Ball Marker")]
        BallMarker3M = 2,
        /// <summary> eScope XR eScope ID Marker. </summary>
        [Description(ShortDescription = "3M Ball Marker XR or ID")]
        BallMarkerXR3M = 3,
        /// <summary> eScope Marker. </summary>
        [Description(ShortDescription = "3M Peg (Near Surface)")]
        Peg3M = 4,
        /// <summary> eScope Full Range Marker. </summary>
        [Description(ShortDescription = "3M Full Range")]
        FullRange3M = 5,
        /// <summary> eScope disk marker. </summary>
        [Description(ShortDescription = "3M Disk")]
        Disk3M = 6,
        /// <summary> eScope mini marker. </summary>
        [Description(ShortDescription = "3M Mini Marker")]
        MiniMarker3M = 7,
        /// <summary> TeleMark marker. </summary>
        [Description(ShortDescription = "Telemark")]
        Telemark = 8
    }
    
}
