/*
 * ConfigDataVM (004), the view-model the configuration pages edit: a configuration handed to
 * UpdateVM, the bit fields of the hardware word, the active-low action bits of a warning byte, and
 * schedules and periods kept in seconds but shown in days or weeks, with UInt32.MaxValue (unset)
 * shown as empty text, end dates kept as seconds since 1970, and the printed layout and language
 * texts.
 */
using System;
using System.Collections.Generic;
using MyVScan.Data;
using Xunit;

namespace MyVScan.Tests
{
    public class ConfigDataVMTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test starts from an untouched
        /// view-model.
        /// </summary>
        readonly ConfigDataVM vm = new ConfigDataVM();

        [Fact]
        public void UpdateVM_shows_a_loaded_configuration_and_announces_it()
        {
            var data = new vScanCfgData();
            // Only the 0x00010000 bit is set in this hardware word, and the view-model reads it as
            // display status 1.
            data.hardwareConfig.hardwareData = 0x00010000;
            // 1209600 seconds is 14 days of 86400 seconds, which shows as "14" when the unit is
            // days.
            data.maintenanceConfig.selfTestSchedule = 1209600;
            data.featuresConfig.userSelectable = 0x0008;
            var changed = new List<string>();
            // Every property name the view-model announces is recorded, so the test can check that
            // loading a record notifies the bound pages.
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            vm.UpdateVM(data, false, 0);

            Assert.Equal(1, vm.DisplayStatus);
            Assert.Equal("14", vm.DayorWeeksNumForCalCheck);
            Assert.Contains("DisplayStatus", changed);
            Assert.Contains("DayorWeeksNumForCalCheck", changed);
            Assert.True(vm.Bluetooth);
            Assert.Contains("Bluetooth", changed);
        }

        [Fact]
        public void Editing_a_loaded_configuration_leaves_the_caller_s_record_as_it_was()
        {
            var data = new vScanCfgData();
            vm.UpdateVM(data, false, 0);

            // Every field is edited through the view-model; the asserts below then show that the
            // caller's record still holds the values of a new vScanCfgData.
            vm.HardwareData = 0;
            vm.DisplayLayout = 0xFFFE;
            vm.Language = 1;
            vm.ProximityWarning = 0;

            Assert.Equal(4038571136u, data.hardwareConfig.hardwareData);
            Assert.Equal((ushort)0xFFFF, data.displayConfig.displayLayout);
            Assert.Equal((byte)0xFF, data.featuresConfig.language);
            Assert.Equal((byte)0xFF, data.warningConfig.proximityWarning);
        }

        [Theory]
        [InlineData(0x00000000u, 0, 0, 0, false)]
        [InlineData(0x00011480u, 1, 1, 1, true)]
        [InlineData(0x00030D80u, -1, -1, -1, false)]
        public void Hardware_fields_decode_their_bits(uint word, int antennaConfig, int antennaGain, int display, bool clock)
        {
            vm.HardwareData = word;
            Assert.Equal(antennaConfig, vm.AntennaConfig);
            Assert.Equal(antennaGain, vm.AntennaGain);
            Assert.Equal(display, vm.DisplayStatus);
            Assert.Equal(clock, vm.RealTimeClock);
        }

        [Fact]
        public void Hardware_setters_touch_only_their_field_and_refuse_unknown_values()
        {
            vm.HardwareData = 0x00001180;
            // Starting from 0x1180, setting antenna configuration 1 clears only the 0x100 bit,
            // giving 0x1080.
            vm.AntennaConfig = 1;
            Assert.Equal(0x00001080u, vm.HardwareData);
            // Value 2 is not a known antenna configuration, so the word stays 0x1080.
            vm.AntennaConfig = 2;
            Assert.Equal(0x00001080u, vm.HardwareData);
            vm.InternalGPS = true;
            // Turning on the internal GPS adds only the 0x04000000 bit.
            Assert.Equal(0x04001080u, vm.HardwareData);
        }

        [Theory]
        [InlineData(0xF5, false, true, false, true)]
        [InlineData(0xFF, false, false, false, false)]
        [InlineData(0x00, true, true, true, true)]
        public void A_warning_action_is_on_when_its_low_bit_is_clear(byte warning, bool display, bool audible, bool vibration, bool shutdown)
        {
            vm.ProximityWarning = warning;
            Assert.Equal(display, vm.DisplayProximity);
            Assert.Equal(audible, vm.AudibleProximity);
            Assert.Equal(vibration, vm.VibrationProximity);
            Assert.Equal(shutdown, vm.ShutdownProximity);
        }

        [Fact]
        public void Switching_a_warning_action_changes_only_its_bit()
        {
            vm.ProximityWarning = 0xFF;
            // Turning display on clears bit 0: 0xFF becomes 0xFE.
            vm.DisplayProximity = true;
            Assert.Equal((byte)0xFE, vm.ProximityWarning);
            vm.ProximityWarning = 0x30;
            // Turning shutdown off sets bit 3: 0x30 becomes 0x38.
            vm.ShutdownProximity = false;
            Assert.Equal((byte)0x38, vm.ProximityWarning);
        }

        [Theory]
        [InlineData(0, 1209600u, "14")]
        [InlineData(1, 1209600u, "2")]
        [InlineData(1, 1296000u, "2")]
        [InlineData(0, 3600u, "")]
        [InlineData(0, uint.MaxValue, "")]
        [InlineData(1, uint.MaxValue, "")]
        public void Self_test_schedule_in_seconds_shows_as_days_or_weeks(int weeks, uint seconds, string shown)
        {
            // calCheckIndex picks the unit: 0 is days and 1 is weeks.
            vm.CfgData.maintenanceConfig.calCheckIndex = weeks;
            vm.SelfTestSchedule = seconds;
            Assert.Equal(shown, vm.DayorWeeksNumForCalCheck);
        }

        [Fact]
        public void Schedule_typed_in_weeks_is_kept_in_seconds_and_a_unit_change_keeps_the_number()
        {
            vm.CfgData.maintenanceConfig.calCheckIndex = 1;
            vm.DayorWeeksNumForCalCheck = "3";
            // 3 weeks is 3 × 604800 = 1814400 seconds.
            Assert.Equal(1814400u, vm.SelfTestSchedule);

            vm.CalCheckIndex = 0;
            Assert.Equal("3", vm.DayorWeeksNumForCalCheck);
            // After a switch to days, the typed 3 now counts as days: 3 × 86400 = 259200 seconds.
            Assert.Equal(259200u, vm.SelfTestSchedule);
        }

        [Fact]
        public void Periods_show_whole_days_and_unset_as_empty()
        {
            vm.CfgData.warningConfig.daysToCal = 604800;
            vm.CfgData.maintenanceConfig.rentalExpiredDays = 604800;
            Assert.Equal("7", vm.CalWarningText);
            Assert.Equal("7", vm.RentalExpiredDaysText);

            vm.CfgData.warningConfig.daysToCal = uint.MaxValue;
            vm.CfgData.maintenanceConfig.rentalExpiredDays = uint.MaxValue;
            Assert.Equal("", vm.CalWarningText);
            Assert.Equal("", vm.RentalExpiredDaysText);

            // 90000 seconds is one day and one hour, not whole days, so it shows as empty.
            vm.CfgData.maintenanceConfig.rentalExpiredDays = 90000;
            Assert.Equal("", vm.RentalExpiredDaysText);
        }

        [Fact]
        public void A_picked_end_date_is_kept_in_seconds_since_1970_and_no_date_as_unset()
        {
            vm.ServiceEndDate = new DateTime(2030, 1, 2);
            // 2030-01-02 at midnight is 1893542400 seconds after 1970-01-01.
            Assert.Equal(1893542400u, vm.ServiceEndPeriod);
            vm.ServiceEndDate = null;
            Assert.Equal(uint.MaxValue, vm.ServiceEndPeriod);

            var data = new vScanCfgData();
            data.maintenanceConfig.rentalEndPeriod = 1893542400;
            vm.UpdateVM(data, false, 0);
            Assert.Equal(new DateTime(2030, 1, 2), vm.RentalEndDate);
            // The service end of a new record has no date, while the rental end set above reads
            // back as the same date.
            Assert.Null(vm.ServiceEndDate);
        }

        [Theory]
        [InlineData((ushort)0xFFFF, "Funnel")]
        [InlineData((ushort)0xFFFE, "Dashboard")]
        [InlineData((ushort)0xFFFB, "Bar")]
        [InlineData((ushort)0xFFF7, "Curtains")]
        public void The_printed_layout_is_the_one_chosen(ushort layout, string text)
        {
            // The layout and language texts come from the program's resources, which only resolve
            // once ProgramStrings is installed.
            ProgramStrings.Install();
            // Each layout except Funnel clears one low bit; 0xFFFF, with no bit cleared, prints as
            // Funnel.
            vm.DisplayLayout = layout;
            Assert.Equal(text, vm.DisplayLayoutText);
        }

        [Fact]
        public void The_printed_language_is_the_one_chosen()
        {
            ProgramStrings.Install();
            vm.Language = 35;
            Assert.Equal("Traditional Chinese", vm.LanguageText);
        }
    }
}
