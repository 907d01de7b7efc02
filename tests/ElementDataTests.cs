using System;
using System.Globalization;
using System.Threading;
using Welretix.ElementData;
using Xunit;

namespace Welretix.Tests
{
    // Lengths in 002's units: conversion, text shown to the user and text typed by the user.
    // Culture is pinned (the code formats and parses with the current culture), and the shared
    // unit objects' settings are put back after each test.
    public class ElementDataTests : IDisposable
    {
        private readonly CultureInfo _culture = Thread.CurrentThread.CurrentCulture;
        private readonly LengthUnits[] _available = LengthUnits.AvailableUnits;

        public ElementDataTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _culture;
            LengthUnits.AvailableUnits = _available;
            LengthUnits.Feet.FractionalDisplay = false;
            LengthUnits.Inches.FractionalDisplay = false;
        }

        private static LengthUnits Unit(string field)
        {
            return (LengthUnits)typeof(LengthUnits).GetField(field).GetValue(null);
        }

        [Fact]
        public void LengthIsShownInMetresAndInFeetAndInchFractionsAndTypedBack()
        {
            double mm = 3209.925; // 10 ft 6 3/8 in (1 ft = 304.8 mm)
            Assert.Equal("3.21 m", LengthUnits.Metres.Format(LengthUnits.Millimetres.ConvertLength(mm, LengthUnits.Metres), 1, true));

            LengthUnits.Feet.FractionalDisplay = true;
            double feet = LengthUnits.Millimetres.ConvertLength(mm, LengthUnits.Feet);
            Assert.Equal(10.53125, feet, 9);
            Assert.Equal("10' 6 3/8\"", LengthUnits.Feet.Format(feet, 1, true));

            Assert.True(LengthUnits.Feet.ValidateInput("10 ft 6 3/8 in", out double typed));
            Assert.Equal(mm, LengthUnits.Feet.ConvertLengthToMM(typed), 6);
            // The shown text reads back as the same length (the calibration box and the summary do so).
            Assert.True(LengthUnits.Feet.ValidateInput("10' 6 3/8\"", out double shown));
            Assert.Equal(feet, shown, 9);
            Assert.Equal(feet, LengthUnits.Feet.ConvertFromFeetInch("10' 6 3/8\""), 9);
        }

        [Theory]
        [InlineData("Metres", "1.25", true, 1.25)]          // a plain number within the unit's precision
        [InlineData("Metres", "1.255", false, 1.255)]       // more decimals than the precision (2)
        [InlineData("Metres", "2 m", false, 0)]             // only feet and inches read text
        [InlineData("Inches", "3 1/2\"", true, 3.5)]        // whole inches and a fraction
        [InlineData("Feet", "6\"", true, 0.5)]              // inches alone, typed into feet
        [InlineData("Feet", "10'6 3/8\"", true, 10.53125)]  // feet and inches with their marks
        [InlineData("Feet", "10 ft", true, 10)]             // feet as a word, no inches
        [InlineData("Feet", "10' x", false, 0)]             // a bad inch part
        [InlineData("Feet", "abc", false, 0)]               // no number at all
        [InlineData("Inches", "1.2.5\"", false, 0)]          // two decimal separators
        [InlineData("Feet", "1.5.", false, 0)]              // the same in feet, as typed key by key
        public void TypedLengthIsReadOrRefused(string unit, string input, bool accepted, double value)
        {
            Assert.Equal(accepted, Unit(unit).ValidateInput(input, out double read));
            Assert.Equal(value, read, 9);
        }

        [Theory]
        [InlineData("Metres", false, 12.3456, 1, true, "12.35 m")]    // rounded to the precision
        [InlineData("Metres", false, 12.3456, 1, false, "12.35")]     // without units
        [InlineData("Metres", false, 12.3456, 2, true, "12.35 m\u00B2")]
        [InlineData("Metres", false, 12.3456, 3, true, "12.35 m\u00B3")]
        [InlineData("Inches", true, 2.5, 1, true, "2 1/2\"")]          // 32/64 in lowest terms
        [InlineData("Inches", true, 2.5, 2, true, "2 1/2\"\u00B2")]
        [InlineData("Feet", true, 10.0, 1, true, "10' 0")]             // whole feet
        [InlineData("Feet", true, 10.99, 1, true, "11' 0")]            // 11.88 in rounds up to the next foot
        [InlineData("Feet", true, -2.5, 1, true, "-2' 6\"")]           // negative lengths keep their inches
        [InlineData("Feet", true, -0.5, 1, true, "-0' 6\"")]           // and, under a foot, their sign
        public void LengthTextFollowsUnitPrecisionAndDimensions(string unit, bool fractions, double value, int dimensions, bool showUnits, string text)
        {
            LengthUnits units = Unit(unit);
            units.FractionalDisplay = fractions;
            Assert.Equal(text, units.Format(value, dimensions, showUnits));
        }

        [Fact]
        public void UnsupportedDimensionsAreRefused()
        {
            Assert.Throws<InvalidOperationException>(() => LengthUnits.Metres.Format(1, 4, true));
        }

        [Theory]
        [InlineData("Yards", 1, "Feet", 3)]
        [InlineData("Thou", 1000, "Inches", 1)]
        [InlineData("Kilometres", 1, "Metres", 1000)]
        [InlineData("Miles", 1, "Feet", 5280)]
        [InlineData("Inches", 1, "Millimetres", 25.4)]
        public void UnitsConvertByTheirDefinitions(string from, double value, string to, double expected)
        {
            Assert.Equal(expected, Unit(from).ConvertLength(value, Unit(to)), 9);
            Assert.Equal(value, Unit(to).ConvertLength(expected, Unit(from)), 9);
        }

        [Fact]
        public void SavedUnitNameIsLookedUpInTheListedUnits()
        {
            LengthUnits.SetUnitList(true);
            Assert.Same(LengthUnits.Yards, LengthUnits.FromName("YARD"));
            // A name the list lacks gives the list's last unit.
            Assert.Same(LengthUnits.Miles, LengthUnits.FromName("Parsecs"));
        }
    }
}
