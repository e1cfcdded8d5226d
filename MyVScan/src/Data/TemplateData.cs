/*
 * A report template: the header texts and check boxes, the data and event filters and the report
 * kind of the filter page, saved with BinaryFormatter as a .tmt file.
 */
using System;

namespace MyVScan.Data
{
    [Serializable]
    public class TemplateData
    {
        public string Title, Author, Address;
        public bool OwnerNameAndTel, UserNameAndTel, PlantID, vScanNo, LastTestDate, NextTestDate, CalStatus, LastCalDate,
            UnitsMeasure, PrintDate, InculdePage;
        public bool FreqValueChecked, FreqModeChecked, DepthChecked, CurrentChecked, SwingAngleChecked, CompassAngleChecked,
            SensitivityChecked, StrengthChecked, BatteryLevelChecked, OverloadWarningChecked, SwingWarningChecked, OverheadChecked,
            SelfTestFailedChecked, ServiceDueChecked, ProximityWarningChecked, LowBatteryWarningChecked, UploadeOverdueWarningChecked;
        public bool InfoPressChecked, InfoPressAndConfirmChecked, AllChecked, ShowOnlyAOI, FilterUnqualifiedData, HideDepth, HideCurrent;
        public float DeepestDepth, ShallowestDepth, MinimumCurrent, MaximumCurrent;
        public int viewTypeIndex;
    }
}
